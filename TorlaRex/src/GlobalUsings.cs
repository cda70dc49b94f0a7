// Names under which the driver's files refer to the MC6 constants (MC6Data/Constants).
global using Constants = TorlaRex.MC6Data.Constants;
global using BlockDescriptorsMap = TorlaRex.MC6Data.Constants.BlockDescriptorIDs;
