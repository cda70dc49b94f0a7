using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorlaRex
{
	/// <summary>
	/// This file works on SRAM and Smart card contents.
	/// </summary>
	internal sealed class CalibratorContents
	{
		private List<ContentsItemBase> _items;
		
		/// <summary>
		/// Constructor for empty contents.
		/// </summary>
		public CalibratorContents()
		{
			_items = new List<ContentsItemBase>();
		}

		/// <summary>
		/// Get the calibrator contents items.
		/// </summary>
		public List<ContentsItemBase> Items { get { return _items; } }

		/// <summary>
		/// Get all result chain start points.
		/// </summary>
		public ContentsItemResult[] GetResultChainStartPoints()
		{
			List<ContentsItemResult> itemsList = new List<ContentsItemResult>();

			foreach (var item in _items)
			{
				if (item is ContentsItemResult)
				{
					// File.IsResultCombined takes a byte array, so the single save-type byte is
					// wrapped in one.
					var type = new byte[] { (item as ContentsItemResult).Result.ResultGeneralInfo.current_save_type }; //Need to use array-parameter with current_save_type

					// A result with no older link always starts a chain. A result with an older
					// link starts one only when its save type is not combined, so combined results
					// in the middle of a chain are never returned here.
					if ((item as ContentsItemResult).Result.LinkOlderResult == null)
					{
					    itemsList.Add((item as ContentsItemResult));
					}
					else if(!File.IsResultCombined(type))
					{ 
					    itemsList.Add((item as ContentsItemResult));
					}
				}
			}

			return itemsList.ToArray();
		}

		/// <summary>
		/// Get results from the given start-point.
		/// </summary>
		public ContentsItemResult[] GetResultChain(ContentsItemResult sp)
		{
			List<ContentsItemResult> resultList = new List<ContentsItemResult>();

			if (sp != null)
			{
				var prevResult = sp; //Prev result

				resultList.Add(sp);

				ContentsItemResult rslt = sp;

				while(rslt != null && rslt.Result != null && rslt.Result.LinkNewerResult != null)
				{
					// This looks ahead at the next result before moving to it. A combined-save
					// result that carries an instrument link ends the chain without being added.
					var prevRslt = GetResult(rslt.Path, rslt.Result.LinkNewerResult);
					var type = (prevRslt != null && prevRslt.Result != null) ? new byte[] { prevRslt.Result.ResultGeneralInfo.current_save_type } : null; //Need to use array parameter
			        // Has calculation result been saved together with an Instrument
					if (prevRslt != null && prevRslt.Result != null && prevRslt.Result.LinkNewestInstrument != null && !File.IsResultCombined(type))
						break;

					prevResult = rslt;
					
					// The same lookup runs again as the look-ahead; both calls return the same
					// first match from _items.
					rslt = GetResult(rslt.Path, rslt.Result.LinkNewerResult);

					if (rslt != null && rslt.Result != null && rslt.Result.LinkNewestInstrument != null)
					{
						resultList.Add(rslt);
					}
					else
					{
						// Clearing drops every result gathered so far, including the start point.
						// After a gap the chain begins again from what follows.
						resultList.Clear();

						// The newer result had no instrument link, so the chain skips one step
						// ahead. The list was just cleared, so only results found after the gap
						// are returned.
						if (rslt != null && rslt.Result != null && rslt.Result.LinkNewerResult != null) //If not Instrument type is stored, we are dealing with MC6-OS3 results as they had "middle results" without instruments
						{
							rslt = GetResult(rslt.Path, rslt.Result.LinkNewerResult); //Get the next in line; if we have OS3 files the newest results's Instrument ID is zeroed out

							if (rslt != null && rslt.Result != null && rslt.Result.LinkNewestInstrument != null)
							{
								resultList.Add(rslt);
							}
						}
						else //Else we are dealing with OS3 (or OS2 in case the newest Result had an Instrument Id, as they were always modified on OS2) Calibration set and we have to find the instrument  
						{
							// The last result has no newer link, so the instrument is looked up
							// from the result before the gap. It is accepted only if it is the
							// current version and links to a result.
							var instrument = GetInstrumentForCurrentResult(prevResult); //Find Instrument for latest result
							if (instrument != null && instrument.Instrument != null && instrument.Instrument.LinkNewerInstrument == null && instrument.Instrument.LinkNewestResult != null)
							{
								//Only instruments in format of [Original Instrument --> Instrument --> (Maybe) Instrument] have an older result
								rslt = GetOldestResultAfterResultChainBreak(instrument);

								resultList.Add(rslt);
							}
						}
					}
				} //End while
			}

			return resultList.ToArray();
		}

		private ContentsItemResult GetOldestResultAfterResultChainBreak(ContentsItemInstrument cii)
		{
			ContentsItemResult rslt = GetResult(cii.Path, cii.Instrument.LinkNewestResult);
			ContentsItemResult nextToLastRslt = rslt;

			while (rslt != null && rslt.Result != null && rslt.Result.LinkOlderResult != null) //We don't know the length of the Result chain, so we have to go in reverse and get the Oldest Result after Result chain brakes
			{
				rslt = GetResult(cii.Path, rslt.Result.LinkOlderResult);
			}

			// GetResult returns null when an older link points to a key missing from this path.
			// The walk then falls back to the newest result from the instrument, not to the last
			// one reached.
			if (rslt == null)
				return nextToLastRslt;

			return rslt;
		}

		/// <summary>
		/// Returns the instrument which is found from saved result file.
		/// </summary>
		public ContentsItemInstrument GetInstrumentForResult(ContentsItemResult rslt)
		{
			//Get all instruments
			foreach( var item in _items )
			{
				if( item is ContentsItemInstrument &&
				    rslt != null && rslt.Result != null && rslt.Result.LinkNewestInstrument != null &&
				    KeysEquals(item.FileKey, rslt.Result.LinkNewestInstrument) )
				{
					if(  item.Path == rslt.Path )
					{
						// This also rewrites InstrumentVersion and OriginalInstrumentFileKey on
						// every instrument in the chain as a side effect.
						var instrumentChain = GetInstrumentChain( (item as ContentsItemInstrument) ); //Another instrument chain and trying to match by Instrument and Result chain, can't "just use" Instrument Version
						var newestRslt      = GetNewestResult(rslt);

						//If result chain was broken (by deleting a single result), we can't get the instrument by Result chain and need to search it by checking all results
						if (newestRslt != null)
						{
							foreach (var instr in instrumentChain)
							{
								if (instr.Instrument.LinkNewestResult != null && KeysEquals(instr.Instrument.LinkNewestResult, newestRslt.FileKey))
								{
									return instr;
								}        
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the instrument which is found from saved result file.
		/// Only newest (current) instruments results.
		/// </summary>
		public ContentsItemInstrument GetInstrumentForCurrentResult(ContentsItemResult rslt)
		{
			//Get all instruments
			foreach (var item in _items)
			{
				if(item is ContentsItemInstrument &&
				   rslt != null && rslt.Result != null && rslt.Result.LinkNewestInstrument != null &&
				   KeysEquals(item.FileKey, rslt.Result.LinkNewestInstrument))
				{
					if (item.Path == rslt.Path)
					{
						return ((item as ContentsItemInstrument));
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns result
		/// </summary>
		public ContentsItemResult GetResult( string path, byte[] rsltID )
		{
			//Get all results
			foreach( var item in _items )
			{
				if(  item is ContentsItemResult &&
				     KeysEquals(item.FileKey, rsltID) &&
				     item.Path == path )
				{
					return ((item as ContentsItemResult));
				}
			}

			return null;
		}

		/// <summary>
		/// Get all uncalibrated instruments.
		/// </summary>
		public ContentsItemInstrument[] GetUncalibratedInstruments()
		{
			var items = new List<ContentsItemInstrument>();

			//Get all instruments
			foreach (var item in _items)
			{
                // An instrument counts only if it is the newest version and links to no result.
                if (item is ContentsItemInstrument && (item as ContentsItemInstrument).Instrument.LinkNewerInstrument == null && (item as ContentsItemInstrument).Instrument.LinkNewestResult == null)
				{
					items.Add((item as ContentsItemInstrument));
				}
			}

			return items.ToArray();
		}

		/// <summary>
		/// Checks if there is current instrument using the given ids.
		/// </summary>
		/// <param name="databaseReferenceId">If null this is ignored; otherwise checks if the current Instrument has the given database reference ID</param>
		public bool InstrumentHasResults(string positionID, string deviceID, Int32 channelIndex, byte? databaseReferenceId)
		{
			foreach (var item in _items)
			{
				if (item is ContentsItemResult)
				{
					var instr = GetInstrumentForCurrentResult((item as ContentsItemResult));

					if (instr == null)
						continue;

					// An empty positionID is treated like null and ignores position.
					// GetInstruments below ignores position only on null, so an empty string there
					// must match exactly.
					if (String.IsNullOrEmpty(positionID))
					{
						if (instr.Instrument.DeviceID == deviceID &&
						    instr.Instrument.ChannelIndex == channelIndex)
						{
						    // A null databaseReferenceId matches any reference ID. This is checked
						    // after the id match and before the path match.
						    if (databaseReferenceId != null && instr.Instrument.DatabaseReferenceID != databaseReferenceId) //Compare database reference ID if such is specified
						        continue;

						    // The instrument and its result must be stored under the same path.
						    if (item.Path == instr.Path)
						    {
						        return true;
						    }
                        }	
					}
					else if( instr.Instrument.PositionID == positionID &&
						instr.Instrument.DeviceID == deviceID &&
						instr.Instrument.ChannelIndex == channelIndex  )
					{
                        if (databaseReferenceId != null && instr.Instrument.DatabaseReferenceID != databaseReferenceId) //Compare database reference ID
                            continue;

                        if (item.Path == instr.Path)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Get instrument chain.
		/// </summary>
		private ContentsItemInstrument[] GetInstrumentChain( ContentsItemInstrument cii )
		{
			// The parameter name is given as the message text, not as the paramName argument.
			if( cii == null )
				throw new ArgumentException("cii");
			
			var items = new List<ContentsItemInstrument>();
			
			int ver = 0;
			
            //cii can be the original instrument or any of it calibrations - find from them the current (original) instrument!
			cii.InstrumentVersion = ver++; //Instrument version is zero the first time
			items.Add(cii); //Newest items added immediately to prevent causing infinite loop below
			ContentsItemInstrument instr = cii;
		    // The loop stops at a missing link or at the original instrument. A chain whose older
		    // links form a cycle would never end.
		    while (instr != null && instr.Instrument != null && instr.Instrument.LinkOlderInstrument != null)
		    {
                instr = GetInstrument(instr.Path, instr.Instrument.LinkOlderInstrument);

		        if (instr != null)
		        {
					instr.InstrumentVersion = ver++; //This instrument is one further in the chain...
					items.Add(instr);
		        }
		    }

		    //Find original instrument file key
		    byte[] k = null;
		    // Only the last original found is kept. If none is reached because a link is broken,
		    // every item gets a null key.
		    foreach (ContentsItemInstrument i in items)
		    {
		        if (i.IsOriginalInstrument())
		        {
		            k = i.FileKey;
		        }
		    }
		    //Set original instrument file key
		    foreach (ContentsItemInstrument i in items)
		    {
		        i.OriginalInstrumentFileKey = k;
		    }

			return items.ToArray();
		}

		/// <summary>
		/// Get newest result.
		/// </summary>
		private ContentsItemResult GetNewestResult( ContentsItemResult rslt )
		{
			if (rslt.Result.LinkNewerResult == null)
				return rslt;

			ContentsItemResult r = rslt;
			while (r != null && r.Result != null && r.Result.LinkNewerResult != null) //We don't know the length of the Result chain, so we have to go in reverse and get the Newest result
			{
				// The lookup always uses the start result's path, so results on other paths are
				// never followed. A broken newer link makes this return null instead of the last
				// result found.
				r = GetResult(rslt.Path, r.Result.LinkNewerResult);
			}

			return r;
		}

		/// <summary>
		/// Get instrument.
		/// </summary>
		public ContentsItemInstrument GetInstrument( string path, byte[] instrID )
		{
			foreach( var item in _items )
			{
				if( item is ContentsItemInstrument &&
						KeysEquals(item.FileKey, instrID) &&
						item.Path == path )
				{
					return (item as ContentsItemInstrument);
				}
			}

			return null;
		}

		/// <summary>
		/// Get the current (latest) instrument for the given instrument ids.
		/// </summary>
		/// <param name="databaseReferenceId">If null this is ignored; otherwise checks if the current Instrument has the given database reference ID</param>
		public ContentsItemInstrument GetCurrentInstrument( string path, string positionID, string deviceID, Int32 channelIndex, byte? databaseReferenceId )
		{
			foreach( var inst in GetInstruments(path, positionID, deviceID, channelIndex, databaseReferenceId) )
			{
				// This returns the first item with no newer link, in _items order. Older versions
				// are never returned.
				if( inst.Instrument.LinkNewerInstrument == null )
					return inst;
			}

			return null;
		}

		/// <summary>
		/// Get instruments, rturns all versions.
		/// </summary>
		/// <param name="databaseReferenceId">If null this is ignored; otherwise checks if the current Instrument has the given database reference ID</param>
		private ContentsItemInstrument[] GetInstruments( string path, string positionID, string deviceID, Int32 channelIndex, byte? databaseReferenceId )
		{
			var items = new List<ContentsItemInstrument>();

			//Get all instruments
			foreach( var item in _items )
			{
				if(  item is ContentsItemInstrument )
				{
					if( positionID == null )
					{
						if( ((item as ContentsItemInstrument).Instrument.DeviceID == deviceID &&
								(item as ContentsItemInstrument).Instrument.ChannelIndex == channelIndex))
				        {
                            if (databaseReferenceId != null && (item as ContentsItemInstrument).Instrument.DatabaseReferenceID != databaseReferenceId) //Compare database reference ID if such is specified
                                continue;

                            if (item.Path == path)
                            {
                                items.Add((item as ContentsItemInstrument));
                            }
                        }	
					}
					else if( (item as ContentsItemInstrument).Instrument.PositionID == positionID &&
						(item as ContentsItemInstrument).Instrument.DeviceID == deviceID &&
						(item as ContentsItemInstrument).Instrument.ChannelIndex == channelIndex  )
					{
                        if (databaseReferenceId != null && (item as ContentsItemInstrument).Instrument.DatabaseReferenceID != databaseReferenceId) //Compare database reference ID
                            continue;

                        if (item.Path == path)
						{
							items.Add((item as ContentsItemInstrument));
						}
					}
				}
			}

			return items.ToArray();
		}

		/// <summary>
		/// Remove instrument.
		/// </summary>
		public void RemoveInstrument( ContentsItemInstrument cii )
		{
			ContentsItemBase remove = null;

			//Get all instruments
			foreach( var item in _items )
			{
				// Only the first item with this path and key is removed. Results and other
				// versions stay in the list.
				if( item is ContentsItemInstrument && item.Path == cii.Path &&
						KeysEquals(item.FileKey, cii.FileKey) )
				{
					remove = item;
					break;
				}
			}

			if( remove != null )
				_items.Remove(remove);
		}

		/// <summary>
		/// Get used database ids found from any instrument component stored on the card.
		/// </summary>
		public byte[] GetUsedDatabaseIds()
		{
			var ids = new List<byte>();

			//Get all instruments
			foreach (var item in _items)
			{
				if (item is ContentsItemInstrument)
				{
					// The same ID is added once per instrument version, so duplicates are
					// possible.
					ids.Add((item as ContentsItemInstrument).Instrument.DatabaseReferenceID);
				}
			}

			return ids.ToArray();
		}

		/// <summary>
		/// Compare two file keys.
		/// </summary>
		private bool KeysEquals( byte[] key1, byte[] key2 )
		{
			// Only the first four bytes of each key are compared; any bytes after them are
			// ignored, and keys shorter than four bytes throw IndexOutOfRangeException. A null key
			// throws NullReferenceException, so callers must not pass a null link.
			if( key1[0] != key2[0] )
				return false;
			if( key1[1] != key2[1] )
				return false;
			if( key1[2] != key2[2] )
				return false;
			if( key1[3] != key2[3] )
				return false;

			return true;
		}
	}

	/// <summary>
	/// Item in the calibrator contents.
	/// </summary>
	internal abstract class ContentsItemBase
	{
		private string _path;
		private byte[] _fileKey;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ContentsItemBase( string path, byte[] fileKey )
		{
			_path = path;
			_fileKey = fileKey;
		}

		/// <summary>
		/// Get file path.
		/// </summary>
		public string Path { get { return _path; } }

		/// <summary>
		/// Get file key.
		/// </summary>
		public byte[] FileKey { get { return _fileKey; } }

		/// <summary>
		/// Print item.
		/// </summary>
		public override string ToString()
		{
			// The key bytes are shown as ASCII, and bytes above 127 come out as '?'.
			return _path + " " + Encoding.ASCII.GetString(_fileKey);
		}
	}

	/// <summary>
	/// Item of calibrator contents for instrument.
	/// </summary>
	internal class ContentsItemInstrument : ContentsItemBase
	{
		private MC6Data.MC6Instrument _Instr;
		private int _instrumentVersion;
		private byte[] _originalInstrumentFileKey;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ContentsItemInstrument( string path, byte[] fileKey, byte[] data )
			: base(path, fileKey)
		{
			_Instr = new MC6Data.MC6Instrument(data);
		}

		/// <summary>
		/// Get instrument data.
		/// </summary>
		public MC6Data.MC6Instrument Instrument { get { return _Instr; } }

		/// <summary>
		/// Get instrument version. The latest version returns zero.
		/// </summary>
		public int InstrumentVersion
		{
			get { return _instrumentVersion; }
			set { _instrumentVersion = value; }
		}

		/// <summary>
		/// Returns true if this instrument is the original instrument (first disseminated instrument).
		/// </summary>
		public bool IsOriginalInstrument() 
		{
            // An instrument with no older link is treated as the first version of its chain.
            return _Instr.LinkOlderInstrument == null;
        }

		public byte[] OriginalInstrumentFileKey {
			get {
				return _originalInstrumentFileKey;
			}
			set {
				_originalInstrumentFileKey = value;
			}
		}

		/// <summary>
		/// Print instrument.
		/// </summary>
		public override string ToString()
		{
			return "Instr: " + base.ToString();
		}
	}

	/// <summary>
	/// Item of calibrator contents for result.
	/// </summary>
	internal class ContentsItemResult : ContentsItemBase
	{
		private MC6Data.MC6Result _Result;

		/// <summary>
		/// Contructor.
		/// </summary>
		public ContentsItemResult( string path, byte[] fileKey, byte[] data )
			: base(path, fileKey)
		{
			_Result = new MC6Data.MC6Result(data);
		}

		/// <summary>
		/// Get result data.
		/// </summary>
		public MC6Data.MC6Result Result { get { return _Result; } }

		/// <summary>
		/// Print result.
		/// </summary>
		public override string ToString()
		{
			return "Result: " + base.ToString();
		}
	}
}
