using System;
using System.Linq;
using System.Windows.Forms;
using BxCommonInterface;

namespace Fcintf_wrapper
{
    public partial class Interface : IDisposable
    {
        #region Constructor/destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="main_form">The 'global' container that is common to all the instruments
        /// and remembers stuff like the list of instruments</param>
        public Interface(object main_form)
        {
            this.main_form = main_form;
            // Connected reports false until a connection is opened.
            connection_open = false;
            calib = new calib_interfaces();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Interface()
        {
              this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer passes false, so close_interface runs only through an explicit Dispose
            // call.
            if (disposing)
            {
                // get rid of unmanaged resources
                close_interface();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // Once disposed explicitly, the finalizer is skipped because it would have nothing
            // left to do.
            GC.SuppressFinalize(this);  // stop CA1816 warning: violation on class constructor analysis.
        }

        #endregion Constructor/destructor

        #region Properties

        /// <summary>
        /// Indicates whether or not the device is connected.
        /// </summary>
        public bool Connected { get { return connection_open; } }

        #endregion Properties
    
        #region Private functions

        /// <summary>
        /// Error handler; throws CommunicationException when a call into the DLL
        /// returns something other than SUCCESS or reports a status.
        /// </summary>
        /// <param name="error_description">Enter a description of where the code failed
        /// (eg, "Error while calling xyz"). This description will be appended by
        /// information describing the nature of the error.</param>
        /// <param name="ret">Return value of the call.</param>
        /// <param name="sta">Status reported by the call.</param>
        public static void ErrorHandler(string error_description, RETVAL ret, STATUS sta)
        {
            // Has an error occurred?
            if ( ret != RETVAL.SUCCESS
              || sta  != STATUS.CFM_PROC_NEVER_RUN )
            {
                string description = error_description;

                // A status of CFM_PROC_NEVER_RUN counts as no status, so only other statuses add a
                // "status:" line, and it always comes before any "return value:" line.
                if (sta != STATUS.CFM_PROC_NEVER_RUN)
                {
                    description = String.Concat(error_description, "\r\n", "status: ", Module1.GetErrorText(sta));
                }

                if (ret != RETVAL.SUCCESS)
                {
                    description = String.Concat(description, "\r\n", "return value: ", Module1.GetErrorText(ret));
                }

                // The status travels with the exception even when only the return value signalled
                // the failure.
                throw new CommunicationException(description, Handler.FcintfToComStatus(sta));
            }
        }

        #endregion Private functions

        #region Variables

        object main_form;

        calib_interfaces calib;

        bool connection_open;

        #endregion Variables
    }
}
