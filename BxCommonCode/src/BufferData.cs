/*
 * BufferData caches values read from a calibrator so the driver can reuse them without asking the
 * device again. Get methods return true only when a value is cached. On a miss they return false
 * and hand back a fallback: new T(), an empty array or list, an empty string, 0 or 1. Most setters
 * store their argument and return it unchanged. Payloads are kept as object and cast back to the
 * caller's T, so reads must use the type that was stored. Code-list setters add null placeholders
 * and raise a read flag, which separates a list never loaded from a loaded empty list; Clear
 * resets every cache and flag.
 */
using System.Collections.Generic;

namespace BxCommonCode {
    /// <summary>A class holding the calibrator model, serial number,
    /// calibrator's primary VIN unit codes and the corresponding
    /// per-media conversion factors.</summary>
    public class BufferData {
        /// <summary>
        /// Empty string marks the model as unknown; GetCalibratorModel treats both null and empty
        /// as not set.
        /// </summary>
        string _calibratorModel;
        /// <summary>
        /// Set to -1 by Clear as the unset marker; any negative value counts as unset when read.
        /// </summary>
        int _calibratorSN;
        /// <summary>
        /// Plain public field; Clear resets it to false and no method here reads it.
        /// </summary>
        public bool EHOptionInstalled;
        /// <summary>Conversion factor for a unit code and port mode.</summary>
        struct UnitInfo {
            /// <summary>
            /// Entries are matched on UnitCode and PortMode together, so one unit code under two
            /// port modes needs two entries.
            /// </summary>
            public float Factor;
            public uint UnitCode;
            public uint PortMode;
            public UnitInfo(float f, uint u, uint p) {
                Factor = f;
                UnitCode = u;
                PortMode = p;
            }
        }
        /// <summary>
        /// Null means the calibrator info has not been cached; any type can be stored and is cast
        /// back on read.
        /// </summary>
        object _calibratorInfo;
        /// <summary>
        /// Plain lists searched linearly; setters append without checking, so one unit code and
        /// port mode pair can occur more than once.
        /// </summary>
        List<UnitInfo> _baseToAnyBuffer_FactorList;
        List<UnitInfo> _anyToBaseBuffer_FactorList;

        object _moduleList;
        /// <summary>
        /// Keyed by module code; each code can be stored once, because the setter uses Add.
        /// </summary>
        SortedList<uint, /* module data*/ object> _moduleData;

        /// <summary>
        /// Keyed by sensor handle; each entry pairs sensor data with optional CVD data, and either
        /// half may be null.
        /// </summary>
        SortedList<int, CombinedSensorAndCVD_Data> _sensorList;

        /// <summary>
        /// False until SetTestPointSetCodes runs, so GetTestPointSetCodes can tell a list never
        /// loaded from one loaded empty.
        /// </summary>
        bool _testPointCodesSetRead;
        /// <summary>
        /// A key holding null means the set code is known but its set has not been cached yet.
        /// </summary>
        SortedList<int, /* testpoint set data*/ object> _testPointSets;

        /// <summary>
        /// Names and IDs use separate maps keyed by code; a second Add for the same code throws.
        /// </summary>
        SortedList<uint, string> _userNameList;
        SortedList<uint, string> _userIdList;

        /// <summary>
        /// Plays the same role for transfer function codes as _testPointCodesSetRead does for test
        /// point sets.
        /// </summary>
        bool _transferFunctionSetCodesRead;
        /// <summary>
        /// A null table under a key means the code is known but its table is not cached.
        /// </summary>
        SortedList<int, /* transfer func. table */ object> _transferFunctionsList;

        /// <summary>
        /// Factors are doubles keyed by unit code; there is no removal apart from Clear.
        /// </summary>
        SortedList<uint, /*units factor*/ double> _pressureUnitsConversionList;

        /// <summary>
        /// Raised only by SetUserDefinedPressureUnitsIndexList, not by the single-unit or name
        /// setters.
        /// </summary>
        bool _userDefinedPressureUnitsRead;
        /// <summary>
        /// Each entry holds the unit data and its name; either can be stored first.
        /// </summary>
        SortedList<int, UserDefinedData/* user units */> _userDefinedPressureUnitsList;

        bool _userDefinedTextFreeFieldListRead;
        /// <summary>
        /// Entries created from a field list start with null name and null data.
        /// </summary>
        SortedList<int, UserDefinedData> _userDefinedTextFreeFieldList;

        bool _userDefinedBooleanFreeFieldListRead;
        SortedList<int, UserDefinedData> _userDefinedBooleanFreeFieldList;

        /// <summary>
        /// Delegates to Clear so a new instance and a cleared one start from identical state.
        /// </summary>
        public BufferData() {
            Clear();
        }

        /// <summary>
        /// Replaces every collection with a new empty one and lowers all read flags, so every Get
        /// reports false afterwards.
        /// </summary>
        public void Clear() {
            _calibratorModel = "";
            _calibratorSN = -1;
            EHOptionInstalled = false;

            _calibratorInfo = null;

            _baseToAnyBuffer_FactorList = new List<UnitInfo>();
            _anyToBaseBuffer_FactorList = new List<UnitInfo>();

            _moduleList = null;
            _moduleData = new SortedList<uint, object>();

            _sensorList = new SortedList<int, CombinedSensorAndCVD_Data>();

            _testPointCodesSetRead = false;
            _testPointSets = new SortedList<int, object>();

            _userNameList = new SortedList<uint, string>();
            _userIdList = new SortedList<uint, string>();

            _transferFunctionSetCodesRead = false;
            _transferFunctionsList = new SortedList<int, object>();

            _pressureUnitsConversionList = new SortedList<uint, double>();

            _userDefinedPressureUnitsRead = false;
            _userDefinedPressureUnitsList = new SortedList<int, UserDefinedData>();

            _userDefinedTextFreeFieldListRead = false;
            _userDefinedTextFreeFieldList = new SortedList<int, UserDefinedData>();

            _userDefinedBooleanFreeFieldListRead = false;
            _userDefinedBooleanFreeFieldList = new SortedList<int, UserDefinedData>();
           
        }

        // class to contain data record within the SortedList used for management 
        // of user defined data identified by integer (user ID code)
        class UserDefinedData {
            /// <summary>
            /// Data and Name are filled independently by separate setters, so either may still be
            /// null.
            /// </summary>
            public object Data;
            public string Name;
            public UserDefinedData(object d, string n) {
                Data = d;
                Name = n;
            }
        }

        // helper class to contain sensor with possible adjustments in its
        // base struct fields
        class CombinedSensorAndCVD_Data {
            /// <summary>
            /// Stays null until a sensor is stored; SetCVDSensor may create an entry whose sensor
            /// comes from its own argument.
            /// </summary>
            public object SensorData;
            public object CVD_Data;
            public CombinedSensorAndCVD_Data() {
            }
        }

        // calibrator model and serial number
        // (important when using multi-instance driver)
        public bool GetCalibratorModel(out string model) {
            // Null and empty both count as missing; the out value is then empty, never null.
            if (string.IsNullOrEmpty(_calibratorModel)) {
                model = "";
                return false;
            }
            model = _calibratorModel;
            return true;
        }
        public string SetCalibratorModel(string s) {
            // A C# assignment yields the assigned value, so the argument is stored and returned in
            // one step.
            return _calibratorModel = s;
        }
        public bool GetCalibratorSerialnumber(out int sn) {
            // Zero is a valid serial number; only negatives mean unset. After Clear the value is
            // -1, so this returns false with sn 0.
            if (_calibratorSN <0) {
                sn = 0;
                return false;
            }
            sn = _calibratorSN;
            return true;
        }
        public int SetCalibratorSerialNumber(int sn) {
            return _calibratorSN = sn;
        }

        // calibrator's info
        public bool GetCalibratorInfo<T>(out T info) where T:new() {
            // On a miss the caller still gets a fresh T built by the new() constraint, never null.
            if (_calibratorInfo == null) {
                info = new T();
                return false;
            }
            // A direct cast: if the stored object is not a T, this throws InvalidCastException.
            info = (T)_calibratorInfo;
            return true;
        }
        public T SetCalibratorInfo<T>(T info) {
            _calibratorInfo = info;
            return info;
        }
 
        // getters and setters for a primary VIN unit conversion factors (stored by their
        // unit codes)
        public bool GetBaseToAnyFactor(out float factor, uint unit_code, uint port_mode) {
            // Returns the first entry matching both codes; on a miss the factor is 0, so callers
            // must test the result before using it.
            foreach (UnitInfo e in _baseToAnyBuffer_FactorList) {
                if (e.UnitCode == unit_code && e.PortMode == port_mode) {
                    factor = e.Factor;
                    return true;
                }
            }
            factor = 0;
            return false;
        }

        public float SetBaseToAnyFactor(float factor, uint unit_code, uint port_mode) {
            UnitInfo e = new UnitInfo(factor, unit_code, port_mode);
            // Appends even if the pair already exists; GetBaseToAnyFactor finds the first entry,
            // so the later one is never read.
            _baseToAnyBuffer_FactorList.Add(e);
            return factor;
        }

        public bool GetAnyToBaseFactor(out float factor, uint unit_code, uint port_mode) {
            // Same first-match search as GetBaseToAnyFactor, over the reverse-direction list.
            foreach (UnitInfo e in _anyToBaseBuffer_FactorList) {
                if (e.UnitCode == unit_code && e.PortMode == port_mode) {
                    factor = e.Factor;
                    return true;
                }
            }
            factor = 0;
            return false;
        }

        public float SetAnyToBaseFactor(float factor, uint unit_code, uint port_mode) {
            UnitInfo e = new UnitInfo(factor, unit_code, port_mode);
            // Duplicates are shadowed here too, as in SetBaseToAnyFactor.
            _anyToBaseBuffer_FactorList.Add(e);
            return factor;
        }

        // module list 
        public bool GetModuleList<T>(out T module_list) where T : new() {
            // Null means the module list has not been cached.
            if (_moduleList == null) {
                module_list = new T();
                return false;
            }
            module_list = (T)_moduleList;
            return true;
        }

        public T SetModuleList<T>(T module_list) {
            _moduleList = module_list;
            return module_list;
        }

        // module identified by its code
        public bool GetModuleData<T>(out T module_data, uint module_code) where T : new() {
            object o;
            // TryGetValue avoids an exception for unknown module codes.
            if (_moduleData.TryGetValue(module_code, out o)) {
                module_data = (T)o;
                return true;
            }
            module_data = new T();
            return false;
        }
        public T SetModuleData<T>(T module_data, uint module_code) {
            // Add throws ArgumentException if the code is already present, so each module can be
            // stored once until Clear.
            _moduleData.Add(module_code, module_data);
            return module_data;
        }


        // sensor list, sensors identified by handle, i.e. sensor's position
        public bool GetSensorList<T>(out List<T> sensor_list) where T : new() {
            // The new list follows ascending handle order, because SortedList enumerates by key.
            sensor_list = new List<T>();
            foreach (KeyValuePair<int, CombinedSensorAndCVD_Data> e in _sensorList) {
                sensor_list.Add((T)e.Value.SensorData);
            }
            // An empty cache gives false together with an empty list, not null.
            if (sensor_list.Count > 0) { 
                return true;
            }
            return false;
        }


        public T SetSensor<T>(T sensor, int sensor_code) {
            // For a known handle only the sensor is replaced; any CVD data already attached stays.
            if (_sensorList.ContainsKey(sensor_code)) {
                _sensorList[sensor_code].SensorData = sensor;
            } else {
                CombinedSensorAndCVD_Data s = new CombinedSensorAndCVD_Data();
                s.SensorData = sensor;
                s.CVD_Data = null;
                _sensorList.Add(sensor_code, s);
            }
            return sensor;
        }

        public bool GetSensor<T>(out T sensor, int sensor_code) where T : new() {
            CombinedSensorAndCVD_Data o;
            if (_sensorList.TryGetValue(sensor_code, out o)) {
                // False covers both an unknown handle and an entry that has only CVD data.
                if (o.SensorData != null) {
                    sensor = (T)o.SensorData;
                    return true;
                }
                sensor = new T();
                return false;
            }
            sensor = new T();
            return false;
        }

        public bool GetCVDSensor<T>(out T cvd_sensor, int sensor_code) where T : new() {
            CombinedSensorAndCVD_Data o;
            if (_sensorList.TryGetValue(sensor_code, out o)) {
                // An entry created by SetSensor has null CVD data and lands here with false.
                if (o.CVD_Data != null) {
                    cvd_sensor = (T)o.CVD_Data;
                    return true;
                }
                cvd_sensor = new T();
                return false;
            }
            cvd_sensor = new T();
            return false;
        }


        public C SetCVDSensor<S,C>(S sensor,C cvd_sensor, int sensor_code) {
            // For a known handle only the CVD data is replaced and the sensor argument is ignored;
            // a new handle stores both.
            if (_sensorList.ContainsKey(sensor_code)) {
                _sensorList[sensor_code].CVD_Data = cvd_sensor;
            } else {
                CombinedSensorAndCVD_Data s = new CombinedSensorAndCVD_Data();
                s.SensorData = sensor;
                s.CVD_Data = cvd_sensor;
                _sensorList.Add(sensor_code, s);
            }
            return cvd_sensor;
        }


        public T UpdateCVDSensor<T>(T cvd_sensor, int sensor_code) {
            // Unlike SetCVDSensor, an unknown handle is left alone; the argument is still
            // returned.
            if (_sensorList.ContainsKey(sensor_code)) {
                _sensorList[sensor_code].CVD_Data = cvd_sensor;
            }
            return cvd_sensor;
        }


        // testpoint sets (sensor measurement testpoint lists)
        // identified by code
        public bool GetTestPointSetCodes(out List<int> testpoint_set_codes) {
            // Returns false before SetTestPointSetCodes runs, even if sets were already stored
            // with SetTestPointSet.
            if (!_testPointCodesSetRead) {
                testpoint_set_codes = new List<int>();
                return false;
            }
            // Copies every key in ascending order, including codes added only through
            // SetTestPointSet.
            testpoint_set_codes = new List<int>(_testPointSets.Keys);
            return true;
        }

        public List<int> SetTestPointSetCodes(List<int> testpoint_set_codes) {
            // Merges rather than replaces: cached sets stay, new codes get null placeholders, and
            // no codes are removed. Example: existing {1: set}, input [1, 2] gives {1: set, 2:
            // null}.
            foreach (int k in testpoint_set_codes) {
                if (!_testPointSets.ContainsKey(k)) {
                    _testPointSets.Add(k, null);
                }
            }
            _testPointCodesSetRead = true;
            return testpoint_set_codes;
        }
 
        
        public bool GetTestPointSet<T>(out T testpoint_set, int testpoint_set_code) where T : new() {
            object o;
            if (_testPointSets.TryGetValue(testpoint_set_code, out o)) {
                // A placeholder from SetTestPointSetCodes is reported as not cached.
                if (o == null) {
                    testpoint_set = new T();
                    return false;
                }
                testpoint_set = (T)o;
                return true;
            }
            testpoint_set = new T();
            return false;
        }

        public T SetTestPointSet<T>(T testpoint_set, int testpoint_set_code) {
            // Inserts or overwrites; it does not raise the codes-read flag.
            if (_testPointSets.ContainsKey(testpoint_set_code)) {
                _testPointSets[testpoint_set_code] = testpoint_set;
            } else {
                _testPointSets.Add(testpoint_set_code, testpoint_set);
            }
            return testpoint_set;
        }

        // user names identified by codes
        public bool GetUserName(out string name, uint name_code) {
            // TryGetValue already leaves name null on a miss; the explicit assignment below only
            // restates that.
            if (_userNameList.TryGetValue(name_code,out name)) {
                return true;
            }
            name = null;
            return false;
        }

        public bool GetUserID(out string id, uint id_code) {
            if (_userIdList.TryGetValue(id_code, out id)) {
                return true;
            }
            id = null;
            return false;
        }

        public string SetUserName(string name, uint name_code) {
            // Add throws if the code already has a name, so a name cannot be replaced until Clear.
            _userNameList.Add(name_code, name);
            return name;
        }

        public string SetUserID(string id, uint id_code) {
            // Same rule as SetUserName: a second ID for the same code throws.
            _userIdList.Add(id_code, id);
            return id;
        }

        // transfer functions
        public bool GetTransferFunctionCodes(out int[] tr_codes) {
            // Returns false before SetTransferFunctionCodes runs, even if tables were already
            // stored.
            if (!_transferFunctionSetCodesRead) {
                tr_codes = new int[0];
                return false;
            }
            // Keys come out in ascending order, as with the test point set codes.
            tr_codes = new List<int>(_transferFunctionsList.Keys).ToArray();
            return true;
        }

        public int[] SetTransferFunctionCodes(int[] tr_codes) {
            // Same merge as SetTestPointSetCodes: existing tables stay and new codes get null
            // placeholders.
            foreach (int k in tr_codes) {
                if (!_transferFunctionsList.ContainsKey(k)) {
                    _transferFunctionsList.Add(k, null);
                }
            }
            _transferFunctionSetCodesRead = true;
            return tr_codes;
        }

        public bool GetTransferFunctionTable<T>(out T table, int tr_code) where T : new() {
            object o;
            if (_transferFunctionsList.TryGetValue(tr_code, out o)) {
                // A null placeholder counts as not cached.
                if (o != null) {
                    table = (T)o;
                    return true;
                }
                table = new T();
                return false;
            }
            table = new T();
            return false;
        }

        public T SetTransferFunctionTable<T>(T table, int tr_code) {
            // Inserts or overwrites without raising the codes-read flag.
            if (_transferFunctionsList.ContainsKey(tr_code)) {
                _transferFunctionsList[tr_code] = table;
            } else {
                _transferFunctionsList.Add(tr_code, table);
            }
            return table;
        }

        // supplementary pressure units conversion factors to Pascals
        public bool GetAnyPressureUnitConversionFactor(out double factor,uint unit_code) {
            // On a miss the factor is 1, so an unknown unit leaves a multiplied value unchanged;
            // the base/any lookups give 0 instead.
            if (_pressureUnitsConversionList.TryGetValue(unit_code,out factor)) {
                return true;                
            }
            factor = 1;
            return false;
        }

        public double SetAnyPressureUnitConversionFactor(double factor, uint unit_code) {
            // Add throws if the unit code already has a factor.
            _pressureUnitsConversionList.Add(unit_code, factor);
            return factor;
        }

        // user defined pressure units
        public bool GetUserDefinedPressureUnitsIndexList(out int[] index_list) {
            // Keys are listed only after SetUserDefinedPressureUnitsIndexList has run at least
            // once.
            if (_userDefinedPressureUnitsRead) {
                index_list = new List<int>(_userDefinedPressureUnitsList.Keys).ToArray();
                return true;
            }
            index_list = new int[0];
            return false;
        }

        /// <summary>
        /// Stores the data of one unit per call and raises the read flag; a name already set on
        /// that entry is kept.
        /// </summary>
        public void SetUserDefinedPressureUnitsIndexList<T>(int unit_index,T unit_data) {
            if (_userDefinedPressureUnitsList.ContainsKey(unit_index)) {
                _userDefinedPressureUnitsList[unit_index].Data = unit_data;
            } else {
                _userDefinedPressureUnitsList.Add(unit_index, new UserDefinedData((object)unit_data, null));
            }
            _userDefinedPressureUnitsRead = true;
        }

        /// <summary>
        /// Same store as SetUserDefinedPressureUnitsIndexList, but it leaves the read flag
        /// unchanged.
        /// </summary>
        public void SetUserDefinedPressureUnit<T>(int unit_index, T unit_data) {
            if (_userDefinedPressureUnitsList.ContainsKey(unit_index)) {
                _userDefinedPressureUnitsList[unit_index].Data = unit_data;
            } else {
                _userDefinedPressureUnitsList.Add(unit_index, new UserDefinedData((object)unit_data, null));
            }
        }

        /// <summary>
        /// A new entry gets null data, so GetUserDefinedPressureUnit reports false for it until
        /// data is stored.
        /// </summary>
        public void SetUserDefinedPressureUnitName(int unit_index, string name) {
            if (_userDefinedPressureUnitsList.ContainsKey(unit_index)) {
                _userDefinedPressureUnitsList[unit_index].Name = name;
            } else {
                _userDefinedPressureUnitsList.Add(unit_index, new UserDefinedData(null, name));
            }
        }

        public bool GetUserDefinedPressureUnit<T>(int unit_index, out T unit_data) where T : new() {
            UserDefinedData o;
            if (_userDefinedPressureUnitsList.TryGetValue(unit_index, out o)) {
                // An entry that has only a name is reported as not cached.
                if (o.Data == null) {
                    unit_data = new T();
                    return false;
                }
                unit_data = (T)o.Data;
                return true;
            }
            unit_data = new T();
            return false;
        }

        public bool GetUserDefinedPressureUnitName(int unit_index, out string name) {
            UserDefinedData o;
            if (_userDefinedPressureUnitsList.TryGetValue(unit_index, out o)) {
                // An empty name is treated the same as a missing one.
                if (string.IsNullOrEmpty(o.Name)) {
                    name = string.Empty;
                    return false;
                }
                name = o.Name;
                return true;
            }
            name = string.Empty;
            return false;
        }



        // user defined text free field list
        public bool GetUserDefinedTextFreeFieldList(out int[] fields) {
            // Keys are listed only after SetUserDefinedTextFreeFieldList has run.
            if (_userDefinedTextFreeFieldListRead) {
                fields = new List<int>(_userDefinedTextFreeFieldList.Keys).ToArray();
                return true;
            }
            fields = new int[0];
            return false;
        }

        public int[] SetUserDefinedTextFreeFieldList(int[] fields) {
            // Merges ids: existing fields keep their name and data, new ids get empty entries,
            // none are removed.
            foreach (int k in fields) {
                if (!_userDefinedTextFreeFieldList.ContainsKey(k)) {
                    _userDefinedTextFreeFieldList.Add(k, new UserDefinedData(null,null));
                }
            }
            _userDefinedTextFreeFieldListRead = true;
            return fields;
        }

        // user defined boolean free field list
        public bool GetUserDefinedBooleanFreeFieldList(out int[] fields) {
            // Keys are listed only after SetUserDefinedBooleanFreeFieldList has run.
            if (_userDefinedBooleanFreeFieldListRead) {
                fields = new List<int>(_userDefinedBooleanFreeFieldList.Keys).ToArray();
                return true;
            }
            fields = new int[0];
            return false;
        }

        public int[] SetUserDefinedBooleanFreeFieldList(int[] fields) {
            // Same merge as the text field list, applied to the boolean list.
            foreach (int k in fields) {
                if (!_userDefinedBooleanFreeFieldList.ContainsKey(k)) {
                    _userDefinedBooleanFreeFieldList.Add(k, new UserDefinedData(null, null));
                }
            }
            _userDefinedBooleanFreeFieldListRead = true;
            return fields;
        }

        public bool GetUserDefinedFreeFieldName(out string name, int id) {
            UserDefinedData o;
            // search in text fields
            if (_userDefinedTextFreeFieldList.TryGetValue(id, out o)) {
                if (string.IsNullOrEmpty(o.Name)) {
                    name = string.Empty;
                    return false;
                }
                name = o.Name;
                return true;
            }
            // search in boolean fields
            if (_userDefinedBooleanFreeFieldList.TryGetValue(id, out o)) {
                if (string.IsNullOrEmpty(o.Name)) {
                    name = string.Empty;
                    return false;
                }
                name = o.Name;
                return true;
            }
            name = string.Empty;
            return false;
        }

        public string SetUserDefinedFreeFieldName(string name, int id) {
            // search in text fields
            if (_userDefinedTextFreeFieldList.ContainsKey(id)) {
                _userDefinedTextFreeFieldList[id].Name = name;
            }
            // search in boolean fields
            if (_userDefinedBooleanFreeFieldList.ContainsKey(id)) {
                _userDefinedBooleanFreeFieldList[id].Name = name;
            }
            return name;
        }


        public bool GetUserDefinedFreeFieldData<T>(out T data, int id) where T : new() {
            UserDefinedData o;
            // search in text fields
            if (_userDefinedTextFreeFieldList.TryGetValue(id, out o)) {
                if (o.Data == null) {
                    data = new T();
                    return false;
                }
                data = (T)o.Data;
                return true;
            }
            // search in boolean fields
            if (_userDefinedBooleanFreeFieldList.TryGetValue(id, out o)) {
                if (o.Data == null) {
                    data = new T();
                    return false;
                }
                data = (T)o.Data;
                return true;
            }
            data = new T();
            return false;
        }


        public T SetUserDefinedFreeFieldData<T>(T data,int id) {
            // search in text fields
            if (_userDefinedTextFreeFieldList.ContainsKey(id)) {
                _userDefinedTextFreeFieldList[id].Data = data;
            }
            // search in boolean fields
            if (_userDefinedBooleanFreeFieldList.ContainsKey(id)) {
                _userDefinedBooleanFreeFieldList[id].Data = data;
            }
            return data;
        }


        public int SetUserDefinedTextFreeField(int id, string name, object data) {
            // Inserts or overwrites both name and data, without raising the text list read flag;
            // it returns the id.
            if (_userDefinedTextFreeFieldList.ContainsKey(id)) {
                _userDefinedTextFreeFieldList[id].Name = name;
                _userDefinedTextFreeFieldList[id].Data = data;
            } else {
                _userDefinedTextFreeFieldList.Add(id, new UserDefinedData(data, name));
            }
            return id;
        }

        public int SetUserDefinedBooleanFreeField(int id, string name, object data) {
            // Same insert-or-overwrite as the text field setter, applied to the boolean list.
            if (_userDefinedBooleanFreeFieldList.ContainsKey(id)) {
                _userDefinedBooleanFreeFieldList[id].Name  = name;
                _userDefinedBooleanFreeFieldList[id].Data = data;
            } else {
                _userDefinedBooleanFreeFieldList.Add(id, new UserDefinedData(data, name));
            }
            return id;
        }

    }
}
