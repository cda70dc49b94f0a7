/*
 * Translates a calibrator driver status into a common interface status with a single stateless
 * switch, so it can be called at any point and in any order. Several driver statuses share one
 * common status wherever the common interface has no finer code. Detail is lost that way, such as
 * whether an input or an output setting was rejected.
 */
using Fcintf_wrapper;

namespace BxCommonInterface
{
    /// <summary>
    /// Converts the calibrator driver's statuses to the common interface's status. It sits in the
    /// wrapper because the common interface library cannot know the wrapper's types.
    /// </summary>
    public static class Handler
    {
        /// <summary>
        /// Statuses without a closer counterpart, "no error" included (a call that failed only in
        /// its return value), give ERROR.
        /// </summary>
        public static ComStatus FcintfToComStatus(STATUS status)
        {
            // NO_ERROR and CFM_PROC_NEVER_RUN carry FCI_OK's value, and TAG_NOT_FOUND carries
            // FCI_END_OF_UPLOAD's, so each alias takes its twin's case; TAG_NOT_FOUND, for
            // example, gives ERR_NOT_FOUND.
            switch (status)
            {
                case STATUS.FCI_COMM_ERROR:
                    return ComStatus.COM_ERROR_NO_RESPONSE;
                case STATUS.FCI_REVISION_ERROR:
                    return ComStatus.TooOldSoftware;
                case STATUS.FCI_ALREADY_OPEN:
                    return ComStatus.ERR_UNABLE_TO_OPEN;
                case STATUS.FCI_WRONG_SESSION:
                    return ComStatus.ERR_OTHER_REQ;
                // Range, type and manual errors on both the input and the output side end here,
                // along with calibrator and support errors. Only the unit errors are kept apart.
                case STATUS.FCI_WRONG_CALIBRATOR:
                case STATUS.FCI_NOT_SUPPORTED:
                case STATUS.FCI_ERR_IN_RANGE:
                case STATUS.FCI_ERR_OUT_RANGE:
                case STATUS.FCI_ERR_IN_TYPE:
                case STATUS.FCI_ERR_OUT_TYPE:
                case STATUS.FCI_ERR_IN_MANUAL:
                case STATUS.FCI_ERR_OUT_MANUAL:
                    return ComStatus.InvalidConfiguration;
                case STATUS.FCI_ERR_IN_UNITS:
                case STATUS.FCI_ERR_OUT_UNITS:
                    return ComStatus.UNITNOTSUPPORTED;
                case STATUS.FCI_ERR_INOUT:
                    return ComStatus.IOModesMismatch;
                case STATUS.FCI_ERR_RELATION:
                    return ComStatus.TRANSFERFUNCTIONNOTSUPPORTED;
                case STATUS.FCI_ERR_PROBE:
                    return ComStatus.SENSORNOTSUPPORTED;
                case STATUS.FCI_ERR_CJC:
                    return ComStatus.InvalidRJMode;
                case STATUS.FCI_ERR_ENUM:
                case STATUS.FCI_ERR_TAGLENGTH:
                case STATUS.FCI_ERR_SNLENGTH:
                    return ComStatus.InvalidArgument;
                case STATUS.FCI_ERR_RESOURCE:
                    return ComStatus.InternalError;
                case STATUS.FCI_ERR_TESTPOINT:
                    return ComStatus.InvalidParameterCombination;
                case STATUS.FCI_ERR_MAXPOINTS:
                    return ComStatus.TOOMANYTESTPOINTS;
                case STATUS.FCI_ERR_TESTTYPE:
                    return ComStatus.INSTRUMENTACTIONUNKNOWN;
                case STATUS.FCI_ERR_POWER:
                    return ComStatus.UnknownLoopSupply;
                case STATUS.FCI_ERR_TAG:
                    return ComStatus.PositionNDeviceNotSet;
                case STATUS.FCI_MEM_FULL:
                    return ComStatus.MaxLimitExceeded;
                case STATUS.FCI_MEM_HAS_DATA:
                case STATUS.FCI_ERR_DOWNLOAD:
                    return ComStatus.ERR_DOWNLOAD;
                // An empty memory and the end of an upload give the same status, so a caller
                // stepping through uploaded tags cannot tell them apart here.
                case STATUS.FCI_MEM_EMPTY:
                case STATUS.FCI_END_OF_UPLOAD:
                    return ComStatus.ERR_NOT_FOUND;
                case STATUS.FCI_FAILED:
                case STATUS.FCI_CANCELED:
                    return ComStatus.Fail;
                // Every named status except the FCI_OK value has a case above. Only that value,
                // unnamed integers and any member added without a case land here.
                default:
                    return ComStatus.ERROR;
            }
        }
    }
}
