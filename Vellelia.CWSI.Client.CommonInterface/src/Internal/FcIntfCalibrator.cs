/*
 * Gives access to the FcIntf-specific features of a driver. It opens that driver's properties
 * dialogs and reads or writes the driver's public "form" field through reflection. The object can
 * only be built for a driver that has that field, so the Form property can always rely on its
 * FieldInfo.
 */
using System;
using System.Reflection;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class FcIntfCalibrator : CalibratorConnection, IFcIntfCalibrator
    {
        #region Fields

        private readonly IDriver _driver;
        private readonly FieldInfo _formFieldInfo;

        #endregion Fields

        #region Constructors

        public FcIntfCalibrator(IDriver driver, ICalibrator calibrator)
            : base(calibrator)
        {
            _driver = Check.NotNull(driver, "driver");
            // GetField with no binding flags finds only a public instance or static field named
            // exactly "form".
            _formFieldInfo = _driver.GetType().GetField("form");
            if (_formFieldInfo == null)
            {
                // Throwing in the constructor means Form never works with a null FieldInfo.
                throw new ArgumentException("Driver is not of type FcIntf", "driver");
            }
        }

        #endregion Constructors

        #region Methods

        public ICWSIResponse OpenPropertiesDialog()
        {
            ICWSIResponse response;
            TryExecute(() => _driver.GetIFcIntF().Properties(), out response);
            return response;
        }

        public ICWSIResponse OpenDriverPropertiesDialog()
        {
            ICWSIResponse response;
            TryExecute(() => _driver.GetIFcIntF().DriverProperties(), out response);
            return response;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Reads and writes the driver's field directly, with no copy. The value is stored as
        /// object with no type check, so a value the field cannot hold makes SetValue throw.
        /// </summary>
        public object Form
        {
            get
            {
                return _formFieldInfo.GetValue(_driver);
            }

            set
            {
                _formFieldInfo.SetValue(_driver, value);
            }
        }

        #endregion Properties
    }
}
