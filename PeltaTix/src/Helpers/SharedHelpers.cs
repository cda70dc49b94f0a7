// The MC4 driver compiles the MC6 driver's helpers Conv and Util (TorlaRex/src/Helpers); the first using makes
// them the names PeltaTix's files call. Its files also write the constant enums as Constants.x.
global using TorlaRex.Helpers;
global using Constants = PeltaTix.MC4Data.Constants;
