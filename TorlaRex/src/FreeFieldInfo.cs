/*
 * Finds and creates user free fields on the calibrator behind a UsbPort. Each field has an
 * internal id, which CommHandler returns, and an external id kept in its private data. An instance
 * is filled in place by FindOnInternal, FindOnExternal or CreateField. Each of these sets
 * FieldType first, because GetPrivateData throws while FieldType is Undefined. External lookups
 * fetch the internal ids for the given type, then call CommHandler.GetFreeFieldData once per id
 * until the stored Id matches.
 */
using System;
using TorlaRex.DataTransfer;
using System.Collections.Generic;
using System.Linq;

namespace TorlaRex
{
	internal class FreeFieldInfo
	{
		internal FreeFieldType FieldType;
		internal FreeFieldPrivateData PrivateData;
		internal String Label;
		internal int InternalId;
		private UsbPort _usbPort;

		internal FreeFieldInfo(UsbPort usbPort)
		{
			// FieldType starts as Undefined, so GetPrivateData throws until a find or create
			// method sets it.
			_usbPort = usbPort;
			FieldType = FreeFieldType.Undefined;
		}

		internal FreeFieldInfo FindOnInternal(int internalId)
		{
			InternalId = internalId;
			// This must run before GetPrivateData, which needs FieldType set. An id found in
			// neither list throws ArgumentException here.
			FieldType = GetFieldType(internalId);
			Label = CommHandler.GetUserFreeFieldName(_usbPort, internalId);
			PrivateData = GetPrivateData(internalId);

			return this;
		}

		internal FreeFieldInfo FindOnExternal(int externalId, FreeFieldType type)
		{
			// FieldType is overwritten even when no match is found or the type is rejected.
			// PrivateData and InternalId then keep their earlier values.
			FieldType = type;
			int[] ids = null;
			switch (type)
			{
				case FreeFieldType.Text:
					ids = CommHandler.GetUserTextFreeFields(_usbPort);
					break;
				case FreeFieldType.Boolean:
					ids = CommHandler.GetUserBooleanFreeFields(_usbPort);
					break;
				default:
					throw new ArgumentException("FieldType: " + FieldType.ToString() + " not supported.", "type");
			}

			bool foundId = false;
			// The first matching id wins. For example, with ids [4, 9] and both holding
			// externalId, InternalId becomes 4.
			foreach (var id in ids)
			{
				FreeFieldPrivateData privateData = GetPrivateData(id);
				if(privateData.Id == externalId)
				{
					PrivateData = privateData;
					InternalId = id;
					foundId = true;
					break;
				}
			}

			if (foundId)
				return this;
			else
				return null;
		}

		internal List<int> FindAllIdCodesOnExternal(int externalId, FreeFieldType type)
		{
			FieldType = type;
			int[] ids = null;
			var codeInternalIds = new List<int>();
			switch (type)
			{
				case FreeFieldType.Text:
					ids = CommHandler.GetUserTextFreeFields(_usbPort);
					break;
				case FreeFieldType.Boolean:
					ids = CommHandler.GetUserBooleanFreeFields(_usbPort);
					break;
				default:
					throw new ArgumentException("FieldType: " + FieldType.ToString() + " not supported.", "type");
			}

			bool foundId = false;
			// Unlike FindOnExternal, every match is collected. InternalId ends as the last one,
			// and PrivateData is left unchanged.
			foreach (var id in ids)
			{
				FreeFieldPrivateData privateData = GetPrivateData(id);
				if (privateData.Id == externalId)
				{
					InternalId = id;
					foundId = true;
					codeInternalIds.Add(InternalId);
				}
			}

			// Returns null rather than an empty list when nothing matches.
			if (foundId)
				return codeInternalIds;
			else
				return null;
		}

		internal FreeFieldInfo CreateField(FreeFieldPrivateData pData, String label, FreeFieldType type)
		{
			// These fields are set before the type switch, so an unsupported type throws with the
			// object already changed.
			PrivateData = pData;
			FieldType = type;
			Label = label;

			switch (type)
			{
				case FreeFieldType.Text:
					InternalId = CommHandler.CreateFreeTextField(_usbPort, pData, label);
					break;
				case FreeFieldType.Boolean:
					InternalId = CommHandler.CreateFreeBooleanField(_usbPort, pData, label);
					break;
				default:
					throw new ArgumentException("FieldType: " + FieldType.ToString() + " not supported.", "FieldType");
			}

			return this;
		}

		private FreeFieldPrivateData GetPrivateData(int id)
		{
			if (FieldType == FreeFieldType.Undefined)
				throw new ArgumentException("FieldType: " + FieldType.ToString() + " not supported.", "FieldType");

			var privateDataHolder = CommHandler.GetFreeFieldData(_usbPort, id);
			return privateDataHolder;
		}

		private FreeFieldType GetFieldType(int id)
		{
			// The Boolean list is checked first, so an id listed under both types reports Boolean.
			// Each check fetches its list again.
			if(IsBoolean(id))
				return FreeFieldType.Boolean;
			else if(IsText(id))
				return FreeFieldType.Text;
			else
				throw new ArgumentException("Field type not found in calibrator.", "id");
		}

		private bool IsBoolean(int id)
		{
			return CommHandler.GetUserBooleanFreeFields(_usbPort).Contains(id);
		}

		private bool IsText(int id)
		{
			return CommHandler.GetUserTextFreeFields(_usbPort).Contains(id);
		}
	}

	internal struct FreeFieldPrivateData
	{
		internal int Id;

		internal FreeFieldPrivateData(int id)
		{
			Id = id;
		}

		internal static unsafe FreeFieldPrivateData FromBytes(byte[] arr)
		{
			// Only the first sizeof(FreeFieldPrivateData) bytes (one int, 4 bytes) are read. Any
			// further bytes are ignored, and a shorter array throws.
			if (arr.Length < sizeof(FreeFieldPrivateData))
				throw new ArgumentException("arr");

			FreeFieldPrivateData strct;

			fixed (byte* ptr = arr)
			{
				// Reads the bytes raw in the machine's byte order, with no conversion.
				strct = *(FreeFieldPrivateData*)ptr;
			}

			return strct;
		}

		/// <summary>
		/// The bytes of the struct, the reverse of FromBytes.
		/// </summary>
		internal unsafe byte[] GetBytes()
		{
			// Produces the same machine-order layout that FromBytes reads, so
			// FromBytes(GetBytes()) gives back the same Id.
			byte[] arr = new byte[sizeof(FreeFieldPrivateData)];

			fixed (byte* ptr = arr)
			{
				*(FreeFieldPrivateData*)ptr = this;
			}

			return arr;
		}
	}
}
