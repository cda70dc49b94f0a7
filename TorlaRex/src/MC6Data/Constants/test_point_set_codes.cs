using System.Linq;

namespace TorlaRex.MC6Data.Constants {
    internal enum test_point_set_codes {    // test point sets, organized by what the displayed number of points should be

        /// <summary>
        /// A negative code means equal steps and its magnitude is the point count; for example, -11
        /// gives 11 points.
        /// </summary>
        TPC_EQUAL_STEPS_3 = -3,       // get number of points from item at [13]
        TPC_EQUAL_STEPS_5 = -5,       //           - " - 
        TPC_EQUAL_STEPS_6 = -6,       //           - " - 
        TPC_EQUAL_STEPS_11 = -11,     //           - " -    

        /// <summary>
        /// A positive code below 50 is a fixed table type. Codes from 50 through 268435455
        /// (0x0FFFFFFF) are user codes.
        /// </summary>
        TPC_FREE_7_NORMAL = 1,        // points are entered as [13] to [19] and the number of points is 7, normal >= 0, useable for transfer_function 2^x, sqrt(x), sqrt3(x), sqrt5(x)
        TPC_FREE_7_VALVE = 2,         //              - " -                                                                                                              , user must ensure that points are >= 0, useable for transfer_function valve
        TPC_FREE_4_VALVE = 3,         // points are entered as [13] to [16] and the number of points is 4, normal >= 0
        TPC_FREE_9_VALVE = 4,         // 9 point table for 2^ fluid valve, must be from -1 to +1 range, -1 
        TPC_FIRST_USER_CODE = 50,
        TPC_LAST_USER_CODE = 268435455,
        TPC_FREE_11 = TPC_EQUAL_STEPS_11,    // lowest fixed code
        TPC_ALLOWED_ZERO = 0,                // codes below are equal-step sets
        TPC_FIRST_FREE_CODE = TPC_FIRST_USER_CODE,
        TPC_USERMIN = TPC_FIRST_USER_CODE
    }
}
