namespace Vellelia.CWSI.Domain.CommonApi.Interfaces
{
    using System;

    /// <summary>
    /// Logger used by every part of the client.
    /// </summary>
    public interface ICWSILogger
    {
        bool IsDebugEnabled { get; }

        void Debug(string message);

        void Info(string message);

        void Error(string message);

        void Error(Exception exception);

        void Fatal(Exception exception);
    }
}
