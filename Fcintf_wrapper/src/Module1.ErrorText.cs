// Error texts of the wrapper's return values and statuses, moved unchanged from Module1.cs (which
// stays out of the build).

internal partial class Module1
{
/// <summary>
/// Turns a wrapper return value into a short phrase with no final period. The STATUS overload below
/// is chosen instead when the argument's static type is STATUS. Every path returns a non-null
/// string.
/// </summary>
internal static string GetErrorText(Fcintf_wrapper.RETVAL val)
{
    // The order of the cases carries no meaning. A C# switch rejects two labels with the same
    // constant, so the members listed here all differ in value. A case added for a member that
    // shares one of their values would not compile.
    switch (val)
    {
    case Fcintf_wrapper.RETVAL.NOTIMPL:
        return "Not implemented";
    case Fcintf_wrapper.RETVAL.OK:
        return "Operation successful";
    case Fcintf_wrapper.RETVAL.NOINTERFACE:
        return "No such interface supported";
    case Fcintf_wrapper.RETVAL.ABORT:
        return "Operation aborted";
    case Fcintf_wrapper.RETVAL.POINTER:
        return "Pointer that is not valid";
    case Fcintf_wrapper.RETVAL.HANDLE:
        return "Handle that is not valid";
    case Fcintf_wrapper.RETVAL.FAIL:
        return "Unspecified failure";
    case Fcintf_wrapper.RETVAL.UNEXPECTED:
        return "Unexpected failure";
    case Fcintf_wrapper.RETVAL.ACCESSDENIED:
        return "General access denied error";
    case Fcintf_wrapper.RETVAL.OUTOFMEMORY:
        return "Failed to allocate necessary memory";
    case Fcintf_wrapper.RETVAL.INVALIDARG:
        return "One or more arguments are not valid";
    // Values without a case still get text: "RETVAL=" plus the enum's ToString. This lets a value
    // with no phrase of its own still be told apart in a message instead of showing a blank.
    default:
        return "RETVAL=" + val.ToString();
    }
}
/// <summary>
/// Turns a calibrator interface status into a full sentence ending in a period. FCI_OK also gets a
/// text, so a caller that only wants to report failures has to test for FCI_OK before calling.
/// </summary>
internal static string GetErrorText(Fcintf_wrapper.STATUS sta)
{
    switch (sta)
    {
    case Fcintf_wrapper.STATUS.FCI_OK:
        return "No error.";
    case Fcintf_wrapper.STATUS.FCI_FAILED:
        return "The function failed for an unspecified reason.";
    case Fcintf_wrapper.STATUS.FCI_COMM_ERROR:
        return "Unable to communicate with the calibrator.";
    case Fcintf_wrapper.STATUS.FCI_REVISION_ERROR:
        return "The calibrator driver revision is incompatible with this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_CANCELED:
        return "The operation was canceled.";
    case Fcintf_wrapper.STATUS.FCI_NOT_SUPPORTED:
        return "This calibrator does not support this function.";
    case Fcintf_wrapper.STATUS.FCI_ALREADY_OPEN:
        return "There is already a calibrator open.";
    case Fcintf_wrapper.STATUS.FCI_WRONG_SESSION:
        return "The session identifier is incorrect.";
    case Fcintf_wrapper.STATUS.FCI_WRONG_CALIBRATOR:
        return "The calibrator currently attached is not the one associated with this session.";
    // Each input-side status from here to FCI_ERR_IN_MANUAL has a matching output-side status
    // below, worded the same apart from input and output.
    case Fcintf_wrapper.STATUS.FCI_ERR_IN_RANGE:
        return "The input range is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_IN_UNITS:
        return "The input engineering unit is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_IN_TYPE:
        return "The input type is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_IN_MANUAL:
        return "This calibrator does not support manual entry for input.";
    case Fcintf_wrapper.STATUS.FCI_ERR_OUT_RANGE:
        return "The output range is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_OUT_UNITS:
        return "The output engineering unit is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_OUT_TYPE:
        return "The output type is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_OUT_MANUAL:
        return "This calibrator does not support manual entry for output.";
    case Fcintf_wrapper.STATUS.FCI_ERR_INOUT:
        return "Invalid combination of input and output types for this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_RELATION:
        return "The input to output relation is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_PROBE:
        return "The temperature probe is not supported by this calibrator.";
    case Fcintf_wrapper.STATUS.FCI_ERR_CJC:
        return "The cold junction compensation type is not supported.";
    case Fcintf_wrapper.STATUS.FCI_ERR_ENUM:
        return "A given enumeration is not a valid value.";
    case Fcintf_wrapper.STATUS.FCI_ERR_RESOURCE:
        return "Driver was unable to load a required resource.";
    case Fcintf_wrapper.STATUS.FCI_ERR_TESTPOINT:
        return "Error in one or more test points. Out of range, not stable, or not valid.";
    case Fcintf_wrapper.STATUS.FCI_ERR_TESTTYPE:
        return "The test type does not match the instrument or is not supported.";
    case Fcintf_wrapper.STATUS.FCI_ERR_POWER:
        return "The loop power configuration is inconsistent or not supported.";
    case Fcintf_wrapper.STATUS.FCI_ERR_TAG:
        return "A tag is required for this operation.";
    // The memory states and FCI_END_OF_UPLOAD below are worded like the errors. This method only
    // supplies text; whether such a status ends an operation is for the caller to decide.
    case Fcintf_wrapper.STATUS.FCI_MEM_FULL:
        return "The calibrator memory is full.";
    case Fcintf_wrapper.STATUS.FCI_MEM_EMPTY:
        return "The calibrator memory is empty.";
    case Fcintf_wrapper.STATUS.FCI_MEM_HAS_DATA:
        return "The calibrator memory contains test data.";
    case Fcintf_wrapper.STATUS.FCI_END_OF_UPLOAD:
        return "End of upload list has been reached.";
    case Fcintf_wrapper.STATUS.FCI_ERR_DOWNLOAD:
        return "Error encountered when trying to finalize download.";
    case Fcintf_wrapper.STATUS.FCI_ERR_TAGLENGTH:
        return "The tag length sent exceeds the length supported by this driver.";
    case Fcintf_wrapper.STATUS.FCI_ERR_SNLENGTH:
        return "The serial number length exceeds the length supported by this driver.";
    case Fcintf_wrapper.STATUS.FCI_ERR_MAXPOINTS:
        return "There were more AF or AL test points than could be uploaded in one packet.";
    // Same fallback as the RETVAL overload, but with the prefix "STATUS=", so the prefix shows
    // which of the two enums an unmapped value came from.
    default:
        return "STATUS=" + sta.ToString();
    }
}
}
