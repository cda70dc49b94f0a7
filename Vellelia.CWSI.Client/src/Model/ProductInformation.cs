using System;
using System.Diagnostics;
using System.Reflection;

namespace Vellelia.CWSI.Client.Model
{
    internal class ProductInformation : IProductInformation
    {
        #region fields

        private readonly string _version;
        private readonly string _build;
        private readonly string _copyrightInformation;
        private readonly IVelleliaClientSection _velleliaClientSection;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductInformation" /> class.
        /// </summary>
        public ProductInformation(IVelleliaClientSection velleliaClientSection)
        {
            if (velleliaClientSection == null) throw new ArgumentNullException("velleliaClientSection");

            _velleliaClientSection = velleliaClientSection;

            // GetEntryAssembly is null when the code is hosted by unmanaged code, so this throws
            // there.
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            _version = fileVersion.ProductVersion;
            _build = fileVersion.FilePrivatePart.ToString();
            _copyrightInformation = fileVersion.LegalCopyright;
        }

        #region members

        /// <summary>
        /// Gets the version of the application.
        /// </summary>
        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Gets the build number of the application.
        /// </summary>
        public string Build
        {
            get { return _build; }
        }

        /// <summary>
        /// Gets the version of the CWSI Server Api.
        /// </summary>
        public string ServerApiVersion
        {
            get { return _velleliaClientSection.ServerApiVersion; }
        }

        /// <summary>
        /// Gets the version of the CWSI Client API.
        /// </summary>
        public string ClientApiVersion
        {
            get { return _velleliaClientSection.ClientApiVersion; }
        }

        /// <summary>
        /// Gets the copyright information.
        /// </summary>
        public string CopyrightInformation
        {
            get
            {
                return _copyrightInformation.Replace("2015-", string.Empty).Replace(" Vellelia Oy Ab. All rights reserved.", string.Empty);
            }
        }

        #endregion
    }
}
