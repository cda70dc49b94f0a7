using System;

namespace BxDriverFCINTF.FCINTF
{
    /**
    * measurement units
    */
    public class Units
    {
        /// <summary>
        /// Unit codes are not contiguous by dimension. Temperatures are 32 to 35, and mV, ohm, Hz
        /// and mA are 36 to 39.
        /// </summary>
        public const UInt16 UNIT_INH2O = 1;
        /* inches water */
        public const UInt16 UNIT_INHG = 2;
        /* inches mercury */
        public const UInt16 UNIT_FTH2O = 3;
        /* feet water */
        public const UInt16 UNIT_MMH2O = 4;
        /* millimeters water */
        public const UInt16 UNIT_MMHG = 5;
        /* millimeters mercury */
        public const UInt16 UNIT_PSI = 6;
        /* pounds per square inch */
        public const UInt16 UNIT_BAR = 7;
        /* bar */
        public const UInt16 UNIT_MBAR = 8;
        /* millibar */
        public const UInt16 UNIT_G_PER_SQCM = 9;
        /* grams per square centimeter */
        public const UInt16 UNIT_KG_PER_SQCM = 10;
        /* kilograms per square centimeter */
        public const UInt16 UNIT_PA = 11;
        /* Pascal */
        public const UInt16 UNIT_KPA = 12;
        /* kiloPascal */
        public const UInt16 UNIT_TORR = 13;
        /* torr */
        public const UInt16 UNIT_ATM = 14;
        /* atmosphere */
        public const UInt16 UNIT_CUFT_PER_MIN = 15;
        /* cubic feet per minute */
        public const UInt16 UNIT_GAL_PER_MIN = 16;
        /* U.S. gallons per minute */
        public const UInt16 UNIT_LITERS_PER_MIN = 17;
        /* liters per minute */
        public const UInt16 UNIT_IMPGAL_PER_MIN = 18;
        /* U.K. gallons per minute */
        public const UInt16 UNIT_CUMTR_PER_HR = 19;
        /* cubic meters per hour */
        public const UInt16 UNIT_FT_PER_S = 20;
        /* feet per second */
        public const UInt16 UNIT_METER_PER_S = 21;
        /* meters per second */
        public const UInt16 UNIT_GAL_PER_S = 22;
        /* U.S. gallons per second */
        public const UInt16 UNIT_MILGAL_PER_DAY = 23;
        /* U.S. million gallons per day */
        public const UInt16 UNIT_LITERS_PER_S = 24;
        /* liters per second */
        public const UInt16 UNIT_MIL_L_PER_DAY = 25;
        /* million liters per day */
        public const UInt16 UNIT_CUFT_PER_S = 26;
        /* cubic feet per second */
        public const UInt16 UNIT_CUFT_PER_DAY = 27;
        /* cubic feet per day */
        public const UInt16 UNIT_CUMTR_PER_S = 28;
        /* cubic meters per second */
        public const UInt16 UNIT_CUMTR_PER_DAY = 29;
        /* cubic meters per day */
        public const UInt16 UNIT_IMPGAL_PER_HR = 30;
        /* Imperial gallons per hour */
        public const UInt16 UNIT_IMPGAL_PER_DAY = 31;
        /* U.K. gallons per day */
        public const UInt16 UNIT_DEGC = 32;
        /* degrees Celcius */
        public const UInt16 UNIT_DEGF = 33;
        /* degrees Fahrenheit */
        public const UInt16 UNIT_DEGR = 34;
        /* degrees Rankine */
        public const UInt16 UNIT_KELVIN = 35;
        /* Kelvin */
        public const UInt16 UNIT_MV = 36;
        /* millivolts */
        public const UInt16 UNIT_OHM = 37;
        /* ohms */
        public const UInt16 UNIT_HZ = 38;
        /* Hertz */
        public const UInt16 UNIT_MA = 39;
        /* milliamps */
        public const UInt16 UNIT_GAL = 40;
        /* U.S. gallons */
        public const UInt16 UNIT_LITER = 41;
        /* liters */
        public const UInt16 UNIT_IMPGAL = 42;
        /* U.K. gallons */
        public const UInt16 UNIT_CUMTR = 43;
        /* cubic meters */
        public const UInt16 UNIT_FT = 44;
        /* feet */
        public const UInt16 UNIT_METER = 45;
        /* meters */
        public const UInt16 UNIT_BBL = 46;
        /* barrels */
        public const UInt16 UNIT_IN = 47;
        /* inches */
        public const UInt16 UNIT_CM = 48;
        /* centimeters */
        public const UInt16 UNIT_MM = 49;
        /* millimeters */
        public const UInt16 UNIT_MIN = 50;
        /* minutes */
        public const UInt16 UNIT_SEC = 51;
        /* seconds */
        public const UInt16 UNIT_HR = 52;
        /* hours */
        public const UInt16 UNIT_DAY = 53;
        /* days */
        public const UInt16 UNIT_CSTOKE = 54;
        /* centistokes */
        public const UInt16 UNIT_CPOISE = 55;
        /* centipoises */
        public const UInt16 UNIT_UMHO = 56;
        /* micromhos */
        public const UInt16 UNIT_PCT = 57;
        /* percent */
        public const UInt16 UNIT_V = 58;
        /* Volt */
        public const UInt16 UNIT_PH = 59;
        /* pH */
        public const UInt16 UNIT_GRAM = 60;
        /* grams */
        public const UInt16 UNIT_KG = 61;
        /* kilograms */
        public const UInt16 UNIT_METTON = 62;
        /* metric tons */
        public const UInt16 UNIT_LB = 63;
        /* pounds */
        public const UInt16 UNIT_SHTON = 64;
        /* U.S. short tons */
        public const UInt16 UNIT_LTON = 65;
        /* U.K. long tons */
        public const UInt16 UNIT_MSIEMEN_PER_CM = 66;
        /* millisiemens per centimeter */
        public const UInt16 UNIT_USIEMEN_PER_CM = 67;
        /* microsiemens per centimeter */
        public const UInt16 UNIT_NEWTON = 68;
        /* newtons */
        public const UInt16 UNIT_NEWTMETER = 69;
        /* newton-meters */
        public const UInt16 UNIT_G_PER_S = 70;
        /* grams per second */
        public const UInt16 UNIT_G_PER_MIN = 71;
        /* grams per minute */
        public const UInt16 UNIT_G_PER_HR = 72;
        /* grams per hour */
        public const UInt16 UNIT_KG_PER_S = 73;
        /* kilograms per second */
        public const UInt16 UNIT_KG_PER_MIN = 74;
        /* kilograms per minute */
        public const UInt16 UNIT_KG_PER_HR = 75;
        /* kilograms per hour */
        public const UInt16 UNIT_KG_PER_DAY = 76;
        /* kilograms per day */
        public const UInt16 UNIT_METTON_PER_MIN = 77;
        /* metric tons per minute */
        public const UInt16 UNIT_METTON_PER_HR = 78;
        /* metric tons per hour */
        public const UInt16 UNIT_METTON_PER_DAY = 79;
        /* metric tons per day */
        public const UInt16 UNIT_LB_PER_S = 80;
        /* pounds per second */
        public const UInt16 UNIT_LB_PER_MIN = 81;
        /* pounds per minute */
        public const UInt16 UNIT_LB_PER_HR = 82;
        /* pounds per hour */
        public const UInt16 UNIT_LB_PER_DAY = 83;
        /* pounds per day */
        public const UInt16 UNIT_SHTON_PER_MIN = 84;
        /* short tons per minute */
        public const UInt16 UNIT_SHTON_PER_HR = 85;
        /* short tons per hour */
        public const UInt16 UNIT_SHTON_PER_DAY = 86;
        /* short tons per day */
        public const UInt16 UNIT_LTON_PER_HR = 87;
        /* long tons per hour */
        public const UInt16 UNIT_LTON_PER_DAY = 88;
        /* long tons per day */
        public const UInt16 UNIT_DATHERM = 89;
        /* decatherms */
        public const UInt16 UNIT_SGU = 90;
        /* specific gravity */
        public const UInt16 UNIT_G_PER_CUCM = 91;
        /* grams per cubic centimeter */
        public const UInt16 UNIT_KG_PER_CUMTR = 92;
        /* kilograms per cubic meter */
        public const UInt16 UNIT_LB_PER_GAL = 93;
        /* pounds per gallon */
        public const UInt16 UNIT_LB_PER_CUFT = 94;
        /* pounds per cubic foot */
        public const UInt16 UNIT_G_PER_ML = 95;
        /* grams per ml */
        public const UInt16 UNIT_KG_PER_L = 96;
        /* kilograms per liter */
        public const UInt16 UNIT_G_PER_L = 97;
        /* grams per liter */
        public const UInt16 UNIT_LB_PER_CUIN = 98;
        /* pounds per cubic inch */
        public const UInt16 UNIT_SHTON_PER_CUYD = 99;
        /* short tons per cubic yard */
        public const UInt16 UNIT_DEGTWAD = 100;
        /* degrees TWAD */
        public const UInt16 UNIT_DEGBRIX = 101;
        /* degrees Brix */
        public const UInt16 UNIT_DEGBAUM_HV = 102;
        /* degrees Baume (heavy) */
        public const UInt16 UNIT_DEGBAUM_LT = 103;
        /* degrees Baume (light) */
        public const UInt16 UNIT_DEGAPI = 104;
        /* degrees API */
        public const UInt16 UNIT_PCTSOL_WT = 105;
        /* percent solution by weight */
        public const UInt16 UNIT_PCTSOL_VOL = 106;
        /* percent solution by volume */
        public const UInt16 UNIT_DEGBALL = 107;
        /* degrees Balling */
        public const UInt16 UNIT_PROOF_PER_VOL = 108;
        /* proof per volume */
        public const UInt16 UNIT_PROOF_PER_MASS = 109;
        /* proof per mass */
        public const UInt16 UNIT_BUSH = 110;
        /* U.S. bushels */
        public const UInt16 UNIT_CUYD = 111;
        /* cubic yards */
        public const UInt16 UNIT_CUFT = 112;
        /* cubic feet */
        public const UInt16 UNIT_CUIN = 113;
        /* cubic inch */
        public const UInt16 UNIT_IN_PER_SEC = 114;
        /* inches per second */
        public const UInt16 UNIT_IN_PER_MIN = 115;
        /* inches per minute */
        public const UInt16 UNIT_FT_PER_MIN = 116;
        /* feet per minute */
        public const UInt16 UNIT_DEG_PER_SEC = 117;
        /* degrees per second */
        public const UInt16 UNIT_REV_PER_SEC = 118;
        /* revolutions per second */
        public const UInt16 UNIT_RPM = 119;
        /* revolutions per minute */
        public const UInt16 UNIT_MTR_PER_HR = 120;
        /* meters per hour */
        public const UInt16 UNIT_NMLCUMTR_PER_HR = 121;
        /* normal cubic meters per hour */
        public const UInt16 UNIT_NMLLITER_PER_HR = 122;
        /* normal liters per hour */
        public const UInt16 UNIT_STDCUFT_PER_MIN = 123;
        /* standard cubic feet per minute */
        public const UInt16 UNIT_BARRELS_LIQ = 124;
        /* liquid barrels */
        public const UInt16 UNIT_OUNCE = 125;
        /* ounces */
        public const UInt16 UNIT_FT_LBF = 126;
        /* foot-pounds */
        public const UInt16 UNIT_KW = 127;
        /* kilowatts */
        public const UInt16 UNIT_KWH = 128;
        /* kilowatt hours */
        public const UInt16 UNIT_HP = 129;
        /* horsepower */
        public const UInt16 UNIT_CUFT_PER_HR = 130;
        /* cubic feet per hour */
        public const UInt16 UNIT_CUMTR_PER_MIN = 131;
        /* cubic meters per minute */
        public const UInt16 UNIT_BBL_PER_SEC = 132;
        /* barrels per second */
        public const UInt16 UNIT_BBL_PER_MIN = 133;
        /* barrels per minute */
        public const UInt16 UNIT_BBL_PER_HR = 134;
        /* barrels per hour */
        public const UInt16 UNIT_BBL_PER_DAY = 135;
        /* barrels per day */
        public const UInt16 UNIT_GAL_PER_HR = 136;
        /* gallons per hour */
        public const UInt16 UNIT_IMPGAL_PER_SEC = 137;
        /* imp gallons per second */
        public const UInt16 UNIT_L_PER_HR = 138;
        /* liters per hour */
        public const UInt16 UNIT_PPM = 139;
        /* parts per million */
        public const UInt16 UNIT_MCAL_PER_HR = 140;
        /* mcal per hour */
        public const UInt16 UNIT_MJOULE_PER_HR = 141;
        /* mJoule per hour */
        public const UInt16 UNIT_BTU_PER_HR = 142;
        /* BTU per hour */
        public const UInt16 UNIT_DEG = 143;
        /* degrees */
        public const UInt16 UNIT_RAD = 144;
        /* radians */
        public const UInt16 UNIT_INH2O_60DEGF = 145;
        /* inch water column (60f) */
        public const UInt16 UNIT_UG_PER_L = 146;
        /* microgram per liter */
        public const UInt16 UNIT_UG_PER_M3 = 147;
        /* microgram per cubic meter */
        public const UInt16 UNIT_PCT_CONSIST = 148;
        /* percent consistency */
        public const UInt16 UNIT_VOL_PCT = 149;
        /* volume percent */
        public const UInt16 UNIT_PCT_STM_QUAL = 150;
        /* percent steam quality */
        public const UInt16 UNIT_FT_IN_16THS = 151; /* total inches */
        /// <summary>
        /// The numbering jumps after 155 to 160. The codes between them are not assigned here.
        /// </summary>
        public const UInt16 UNIT_CUFT_PER_LB = 152; /* cubic feet per pound */
        public const UInt16 UNIT_PF = 153; /* Phelph's phthal u/n */
        public const UInt16 UNIT_ML_PER_L = 154; /* Milliliters per Liter */
        public const UInt16 UNIT_UL_PER_L = 155; /* Microliters per Liter */
        /// <summary>
        /// Percentage units.
        /// </summary>
        public const UInt16 UNIT_PCT_PLATO = 160; /* Percentage Plato */
        public const UInt16 UNIT_PCT_LEL = 161; /* Percentage LEL */
        /// <summary>
        /// These codes continue after the gap.
        /// </summary>
        public const UInt16 UNIT_MCAL = 162;
        /* mcal */
        public const UInt16 UNIT_KOHM = 163;
        /* kohms */
        public const UInt16 UNIT_MJOULES = 164;
        /* mJoules */
        public const UInt16 UNIT_BTU = 165;
        /* BTU */
        public const UInt16 UNIT_NMLCUMTR = 166;
        /* normal cubic meters */
        public const UInt16 UNIT_NMLLITER = 167;
        /* normal liters */
        public const UInt16 UNIT_STDCUFT = 168;
        /* standard cubic feet */
        public const UInt16 UNIT_PPB = 169; /* parts per billion */
        /// <summary>
        /// The numbering jumps after 169 to 235.
        /// </summary>
        public const UInt16 UNIT_GAL_PER_DAY = 235;
        /* U.S. gallons per day */
        public const UInt16 UNIT_HLITER = 236; /* HL */
        /// <summary>
        /// The unit-mapping switch in ResultDataHandler uses the MPa and 4 °C water-column codes
        /// from this block.
        /// </summary>
        public const UInt16 UNIT_MPA = 237;
        /* MegaPascal */
        public const UInt16 UNIT_INH2O_4DEGC = 238;
        /* inch water column (4c) */
        public const UInt16 UNIT_MMH2O_4DEGC = 239;
        /* mm water column (4c) */
        public const UInt16 UNIT_NOT_USED = 250;
        /* not used */
        public const UInt16 UNIT_NONE = 251;
        /* none */
        public const UInt16 UNIT_UNKNOWN = 252;
        /* unknown */
        public const UInt16 UNIT_SPECIAL = 253; /* special */ 

    }
}
