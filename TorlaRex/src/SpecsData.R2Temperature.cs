/*
 * Builds a list of Specs entries and returns it as an array, choosing one of three hard-coded row
 * sets according to the flags _russianVersion and _mc6ExVersion. Each row comes from one
 * GenerateSpec call with a fixed argument tuple: two range bounds, a unit string, two numeric
 * terms, a label string, four enum selectors and a trailing integer. The method keeps no state of
 * its own and reads only the two flags, so its output changes only when those flags change. Rows
 * are appended in source order, and the returned array keeps that order.
 */
using System.Collections.Generic;
using System.Linq;
using BxCommonInterface;
namespace TorlaRex
{
    partial class SpecsData
    {
        /// <summary>
        /// Takes no input and returns a new array on every call, because a fresh list is created
        /// each time and copied out at the end. The flags are tested once, at the top, so exactly
        /// one row set is used per call and rows from different sets are never mixed. A caller that
        /// keeps the returned array will not see a later change of _russianVersion or _mc6ExVersion
        /// until it calls again.
        /// </summary>
        public Specs[] GetMC6R2TemperatureSpecs()
        {
            // The list's order is the order of the GenerateSpec calls below, and that order passes
            // unchanged into the returned array. Inserting a row in the middle of a block
            // therefore shifts the position of every later entry.
            List<Specs> specs = new List<Specs>();
            // _russianVersion is tested before _mc6ExVersion, so when both are true this first set
            // is returned and the Ex set is never reached. The final else branch, taken only when
            // both flags are false, is the fallback set.
            if (_russianVersion)
            {
                // Rows whose unit is "ohm" pass an empty label, default(SensorFamilies),
                // TemperatureScales.Undefined and the trailing integer 3. Every "°C" row passes a
                // label, SensorFamilies.Undefined, TemperatureScales.ITS90 and 4. In all three
                // sets, every row passes Undefined for the IOMethods, RJModes, PressureTypes and
                // SpecsCalcAlgorithms arguments. Only the bounds, unit, two numeric terms, label
                // and trailing integer vary from row to row.
                specs.Add(GenerateSpec(  IOMethods.Undefined, -1d,	100d   , "ohm",	0.016			,0         , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                // The six ohm rows chain end to end: -1 to 100, 100 to 110, 110 to 150, 150 to
                // 300, 300 to 400 and 400 to 4040. Each upper bound repeats as the next row's
                // lower bound. The second numeric term rises with the range, from 0 in the first
                // row through 0.006, 0.007, 0.008 and 0.009 to 0.015. The first term stays at 0.01
                // across the four middle rows.
                specs.Add(GenerateSpec(  IOMethods.Undefined, 100d	,110d	 , "ohm",	0.01			,0.006     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 110d	,150d	 , "ohm",	0.01			,0.007     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 150d	,300d	 , "ohm",	0.01			,0.008     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 300d	,400d	 , "ohm",	0.01			,0.009     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                // The last ohm row, 400 to 4040, is far wider than the others. Its first term,
                // 0.022, differs from the 0.01 of the middle rows, as does the 0.016 of the first
                // row. These six ohm rows are identical to the six that open the fallback set, so
                // a change to one copy must be repeated in the other to keep the two sets equal.
                specs.Add(GenerateSpec(  IOMethods.Undefined, 400d	,4040d	 , "ohm",	0.022			,0.015     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	

                // The °C rows are grouped by label string, such as "Pt50 α385", and each label is
                // passed exactly as written. Most labels split their range at 0 into a lower row
                // whose second term is 0 and an upper row whose second term is nonzero. In every
                // row of this method whose range ends at or below zero, the second term is 0.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 270d	, "°C"	,	0.03		    , 0		    ,	"Pt50 α385"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 270d   , "°C"	,	0.03            , 0         ,	"Pt50 α385"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // This row and its copies in the other two sets are the only rows whose first
                // numeric term is zero. They carry only the second term, 0.012, for the span 270
                // to 850 that follows the -200 to 270 row of the same label.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 270d,	 850d	, "°C"	,	0.0			    , 0.012	    ,	"Pt50 α385"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // Labels containing "π", "M" or "H" appear only in this first set, as do the two
                // labels with an "rp." suffix further down. The fallback and Ex sets never emit
                // them, whatever else they contain.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.03		    , 0		    ,	"50π α391"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // The upper "50π α391" row runs from 0 to 1100, past the 850 ceiling of most
                // labels, with terms 0.03 and 0.01. "100π α391" is the only other label here whose
                // rows reach 1100.
                specs.Add(GenerateSpec(	IOMethods.Undefined, 0d, 1100d	, "°C"	,	0.03		    , 0.01	    ,	"50π α391"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // "50π α391-06" splits at 50 instead of 0: -200 to 50 with second term 0, then 50
                // to 850 with first term 0.025 and second term 0.01. The breakpoints are therefore
                // not fixed at zero; each label lists its own.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 50d   , "°C"	,	0.03	    	, 0		    ,	"50π α391-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 50d, 850d, "°C"	,	0.025      		, 0.01		,	"50π α391-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // Each 50M label is a single row that spans zero with second term 0. "50M α428"
                // runs from -200 to 200, "50M α428-06" from -180 to 200 and "50M α426" from -50 to
                // 200. The latter two use a first term of 0.029 instead of 0.03. The 100M labels
                // below cover the same three spans in two rows each, split at 0.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 200d	, "°C"	,	0.03		, 0		    ,	"50M α428"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined, -180d, 200d	, "°C"	,	0.029		, 0		    ,	"50M α428-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined, -50d, 200d	, "°C"	,		0.029		, 0		    ,	"50M α426"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // The Pt100 block lists six labels. Each is a pair split at 0, with first term
                // 0.015 and a second term of 0.012 on the upper row. The same six pairs, with
                // identical numbers, appear in the Ex and fallback sets.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015		, 0		    ,	"Pt100 α375"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α375"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α385"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α385"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α389"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α389"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α391"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α391"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // "Pt100 α3923" stops at 600 instead of 850 in all three sets. It is the only
                // Pt100 label that does not reach 850, so a reading above 600 has no row under
                // this label.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α3923"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 600d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α3923"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α3926"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015		, 0.012    	,	"Pt100 α3926"	            , SensorFamilies.Undefined				, TemperatureScales.ITS90			,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));	
                // "100π α391" takes three rows: -200 to 0, 0 to 850 and 850 to 1100. Its middle
                // row carries a second term of 0.013, one step above the 0.012 of "100π α391-06"
                // over the same 0 to 850 span.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"100π α391"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015		, 0.013		,	"100π α391"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // The top "100π α391" row raises both terms, to 0.03 and 0.025. These are the
                // largest second term in the method and double the 0.015 first term used below 850
                // for this label.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 850d, 1100d	, "°C"	,	0.03		, 0.025		,	"100π α391"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d	, "°C"	,		0.015		, 0		,	"100π α391-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,		0.015		, 0.012		,	"100π α391-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015		, 0		,	"100M α428"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // The upper row of every 100M label stops at 200, the same ceiling as the
                // single-row 50M labels above. Each 100M upper row carries 0.015 and 0.012.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 200d	, "°C"	,	0.015		, 0.012		,	"100M α428"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -180d, 0d	, "°C"	,		0.015		, 0		,	"100M α428-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 200d	, "°C"	,		0.015		, 0.012		,	"100M α428-06"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -50d, 0d	, "°C"	,		0.015		, 0		,	"100M α426"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 200d	, "°C"	,	0.015		, 0.012		,	"100M α426"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // "100H α617" covers -60 to 0 and 0 to 180 with first term 0.013 and an upper
                // second term of 0.007. "Ni100 α618" below uses the same two intervals with 0.012
                // and 0.006, and the two labels are kept as separate entries.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -60d, 0d		, "°C"	,	0.013		, 0		,	"100H α617"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined, 0d, 180d	, "°C"	,	0.013		, 0.007		,	"100H α617"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));

                // From here the rows are written one per line without column alignment, but the
                // argument order is unchanged. Pt200 α385 is split into four chained intervals:
                // -200 to -80, -80 to 0, 0 to 260 and 260 to 850. Its first term rises from 0.01
                // to 0.02 and then to 0.045 in the last interval.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -80d, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The last Pt200 interval, 260 to 850, is the only Pt200 row whose second term is
                // 0.02 rather than 0.012 or 0.
                specs.Add(GenerateSpec(IOMethods.Undefined, 260d, 850d, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Pt400 α385 uses three intervals, breaking at -100 and 0. Its upper row, 0 to
                // 850, has first term 0.045 and second term 0.019, the same pair as the top Pt500
                // row below.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -100d, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -100d, 0d, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Pt500 α385 uses four intervals broken at -120, -50 and 0, with first terms 0.01,
                // 0.02, 0.045 and 0.045. Unlike Pt200, it already reaches 0.045 in the -50 to 0
                // row.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -120d, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -120d, -50d, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // "500π α391-06" repeats the Pt500 α385 breakpoints and terms row for row. The two
                // labels therefore yield the same four ranges and numbers under different label
                // strings, and editing one without the other makes them diverge.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -120d, "°C", 0.01, 0, "500π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -120d, -50d, "°C", 0.02, 0, "500π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.045, 0, "500π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "500π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // In this set, Pt1000 α385 uses 0.031 for -150 to -50 and 0.041 for the two
                // intervals above. The Ex and fallback sets use 0.03 and 0.04 for those intervals.
                // The lowest interval, -200 to -150, is 0.008 in all three sets. For example, a
                // temperature of -100 falls in the -150 to -50 row and reads 0.031 here but 0.03
                // in the other sets.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -150d, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -150d, -50d, "°C", 0.031, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.041, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The top Pt1000 row runs 0 to 850 with 0.041 and 0.019. Its second term, 0.019,
                // is the same value used on the upper Pt400 and Pt500 rows.
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.041, 0.019, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // "1000π α391-06" repeats this set's Pt1000 rows exactly, including 0.031 and
                // 0.041. The two labels share four intervals and eight term values.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -150d, "°C", 0.008, 0, "1000π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -150d, -50d, "°C", 0.031, 0, "1000π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.041, 0, "1000π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.041, 0.019, "1000π α391-06", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Ni100 α618 and Ni120 α672 are each a pair split at 0, with first term 0.012 and
                // an upper second term of 0.006. They differ only in span: -60 to 180 for Ni100
                // and -80 to 260 for Ni120. These four rows match the Ex and fallback sets
                // exactly.
                specs.Add(GenerateSpec(IOMethods.Undefined, -60d, 0d, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 180d, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Cu10 α427 is one row from -200 to 260 with first term 0.16 and second term 0.
                // Its first term is over three times the largest first term of any other row,
                // 0.045. The row is identical in all three sets.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 260d, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // "46π α391 rp. 21" is split at 0, with 0.033 on both rows and 0.008 on the upper
                // one, and it stops at 650. Its lower bound is written as the literal 0 rather
                // than 0d as in the other rows.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.033, 0, "46π α391 rp. 21", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0, 650d, "°C", 0.033, 0.008, "46π α391 rp. 21", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // "53M α426 rp. 23" is a single row over the same -50 to 200 span as "50M α426",
                // but with first term 0.027 instead of 0.029. It is the last of this set's 72
                // rows.
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 200d, "°C", 0.027, 0, "53M α426 rp. 23", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

            }
            else if (_mc6ExVersion)
            {
                // The Ex set opens with the same six ohm intervals and second terms as the other
                // sets, but every first term is exactly 0.0035 higher. For example, 0.016 becomes
                // 0.0195 and 0.01 becomes 0.0135. Apart from the order of two Pt100 pairs, these
                // six first terms are the only difference between this set and the fallback set.
                specs.Add(GenerateSpec(IOMethods.Undefined, -1d, 100d, "ohm", 0.0195, 0, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                specs.Add(GenerateSpec(IOMethods.Undefined, 100d, 110d, "ohm", 0.0135, 0.006, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                specs.Add(GenerateSpec(IOMethods.Undefined, 110d, 150d, "ohm", 0.0135, 0.007, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                specs.Add(GenerateSpec(IOMethods.Undefined, 150d, 300d, "ohm", 0.0135, 0.008, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                specs.Add(GenerateSpec(IOMethods.Undefined, 300d, 400d, "ohm", 0.0135, 0.009, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                // Applying the same offset to the widest interval gives 0.022 + 0.0035 = 0.0255
                // for 400 to 4040, with the second term kept at 0.015.
                specs.Add(GenerateSpec(IOMethods.Undefined, 400d, 4040d, "ohm", 0.0255, 0.015, "", default(SensorFamilies), TemperatureScales.Undefined, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 3));
                // The Ex set has no labels containing "π", "M" or "H" and no "rp." labels. Like
                // the fallback set, it holds 40 rows, against 72 in the first set.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 270d, "°C", 0.03, 0, "Pt50 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 270d, 850d, "°C", 0, 0.012, "Pt50 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The Pt100 pairs keep the same 0.015 and 0.012 terms and the same bounds as the
                // other two sets.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α375", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.015, 0.012, "Pt100 α375", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.015, 0.012, "Pt100 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α389", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.015, 0.012, "Pt100 α389", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α391", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.015, 0.012, "Pt100 α391", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // In this set the α3926 pair comes before the α3923 pair, the reverse of the other
                // two sets. The rows themselves are identical, so only their positions in the
                // returned array differ.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α3926", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.015, 0.012, "Pt100 α3926", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 0d, "°C", 0.015, 0, "Pt100 α3923", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 600d, "°C", 0.015, 0.012, "Pt100 α3923", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The Pt200, Pt400 and Pt500 rows repeat the fallback set's breakpoints and terms
                // row for row. For example, Pt200 still breaks at -80, 0 and 260, with 0.045 and
                // 0.02 on 260 to 850.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -80d, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 260d, 850d, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -100d, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -100d, 0d, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // As in the other sets, the upper Pt400 row carries 0.045 and 0.019 over 0 to 850.
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -120d, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -120d, -50d, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // Pt1000 α385 here uses 0.03 and 0.04 for the three intervals above -150. These
                // match the fallback set, not the first set's 0.031 and 0.041.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -150d, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -150d, -50d, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.04, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.04, 0.019, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The Ni100 and Ni120 pairs match the other two sets: first term 0.012 throughout
                // and 0.006 on each upper row.
                specs.Add(GenerateSpec(IOMethods.Undefined, -60d, 0d, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 180d, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The single Cu10 row closes the Ex set, so the array returned for this branch
                // ends with the -200 to 260 entry.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 260d, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
            }
            else
            {
                // The fallback set is used only when both flags are false. Its ohm rows repeat
                // those of the first set, not the Ex values. For example, the -1 to 100 row
                // carries 0.016 here and 0.0195 in the Ex set.
                specs.Add(GenerateSpec(  IOMethods.Undefined, -1d,	100d   , "ohm",	0.016			,0         , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 100d	,110d	 , "ohm",	0.01			,0.006     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 110d	,150d	 , "ohm",	0.01			,0.007     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 150d	,300d	 , "ohm",	0.01			,0.008     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                specs.Add(GenerateSpec(  IOMethods.Undefined, 300d	,400d	 , "ohm",	0.01			,0.009     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	
                // The widest ohm interval here matches the first set exactly: 0.022 and 0.015 over
                // 400 to 4040.
                specs.Add(GenerateSpec(  IOMethods.Undefined, 400d	,4040d	 , "ohm",	0.022			,0.015     , "", default(SensorFamilies)			, TemperatureScales.Undefined	,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,3));	

                // Pt50 α385 again takes two rows, -200 to 270 and 270 to 850, and the second row
                // carries only a second term of 0.012. Its first term is written 0.0 here and 0 in
                // the Ex set, which is the same value.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 270d	, "°C"	,	0.03		    , 0		    ,	"Pt50 α385"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined, 270d,	 850d	, "°C"	,	0.0			    , 0.012	    ,	"Pt50 α385"		            , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // The six Pt100 pairs follow in the first set's order, with α3923 before α3926.
                // Each uses 0.015 and a second term of 0.012 on the upper row.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015		, 0		    ,	"Pt100 α375"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α375"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α385"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α385"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α389"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α389"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α391"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α391"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                // As in the other sets, "Pt100 α3923" ends at 600 rather than 850.
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α3923"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 600d	, "°C"	,	0.015	    , 0.012	    ,	"Pt100 α3923"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, -200d, 0d		, "°C"	,	0.015	    , 0		    ,	"Pt100 α3926"		        , SensorFamilies.Undefined			    , TemperatureScales.ITS90		,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));
                specs.Add(GenerateSpec(	IOMethods.Undefined	, 0d, 850d	, "°C"	,	0.015		, 0.012    	,	"Pt100 α3926"	            , SensorFamilies.Undefined				, TemperatureScales.ITS90			,  IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined	, SpecsCalcAlgorithms.Undefined	,4));	

                // The Pt200, Pt400 and Pt500 blocks match the first set's rows for those labels.
                // This set omits "500π α391-06", which the first set adds after Pt500 with the
                // same numbers.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -80d, "°C", 0.01, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.02, 0, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.02, 0.012, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 260d, 850d, "°C", 0.045, 0.02, "Pt200 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -100d, "°C", 0.01, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -100d, 0d, "°C", 0.02, 0, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                // The upper Pt400 row keeps 0.045 and 0.019 over 0 to 850, the same as the other
                // sets.
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt400 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -120d, "°C", 0.01, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -120d, -50d, "°C", 0.02, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.045, 0, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.045, 0.019, "Pt500 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Pt1000 α385 uses 0.03 and 0.04 here, the same as the Ex set. A temperature of
                // -30 lies in the -50 to 0 row, whose first term is 0.04 here and 0.041 in the
                // first set.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, -150d, "°C", 0.008, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -150d, -50d, "°C", 0.03, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, -50d, 0d, "°C", 0.04, 0, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 850d, "°C", 0.04, 0.019, "Pt1000 α385", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // The Ni100 and Ni120 pairs are identical to those of the other two sets, split at
                // 0 with 0.012 and 0.006.
                specs.Add(GenerateSpec(IOMethods.Undefined, -60d, 0d, "°C", 0.012, 0, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 180d, "°C", 0.012, 0.006, "Ni100 α618", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                specs.Add(GenerateSpec(IOMethods.Undefined, -80d, 0d, "°C", 0.012, 0, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));
                specs.Add(GenerateSpec(IOMethods.Undefined, 0d, 260d, "°C", 0.012, 0.006, "Ni120 α672", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

                // Cu10 closes the fallback set with the same single row as the other sets: 0.16
                // over -200 to 260.
                specs.Add(GenerateSpec(IOMethods.Undefined, -200d, 260d, "°C", 0.16, 0, "Cu10 α427", SensorFamilies.Undefined, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Undefined, PressureTypes.Undefined, SpecsCalcAlgorithms.Undefined, 4));

            }
            // ToArray copies the list into a new array holding every appended row: 72 for the
            // first set and 40 for either of the others. The list is a local and is not kept after
            // the method returns.
            return specs.ToArray();
        }	


    }
}
