/*
 * Keeps the client's connection and application settings in an XML file under a per-version
 * application data folder, and mirrors that file in memory as a tree of XML-serializable cwsi
 * objects. The constructor builds the folder path and creates the folder. It then deserializes the
 * existing file, or fills defaults from the configuration section and app settings and writes
 * them. Finally it stamps Description with the machine name and saves. Property setters only
 * change the in-memory tree. Save writes it to disk only when its serialized text differs from the
 * file. ReadSettings and PopulateSettings replace the tree and raise SettingsChanged, and
 * ClientConfiguration turns the current values into a runtime connection configuration with a
 * hashed secret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellelia.CWSI.Domain.ClientApi.Assembly;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Configuration.Utilities;
using Vellelia.CWSI.Infrastructure.Security;
using Vellelia.CWSI.Domain.CommonApi.Assembly;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Configuration.Client;

using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace Vellelia.CWSI.Client.Model
{
    /// <summary>
    /// Accessors reach through VelleliaClient and its child nodes without null checks. They
    /// therefore rely on the constructor having filled the tree from the file or from
    /// PopulateSettings, and a file that lacks an element makes the matching accessors throw
    /// NullReferenceException.
    /// </summary>
    internal class ClientSettings : IClientSettings
    {
        #region fields

        /// <summary>
        /// Folder path without a trailing separator; every read, write and delete of the file uses
        /// _settingsPath + FileName.
        /// </summary>
        private readonly string _settingsPath;
        private const string FileName = "//settings.xml";
        private readonly IVelleliaClientSection _velleliaClientSection;
        private readonly IAppSettings _appSettings;
        /// <summary>
        /// Written into the root version attribute only by PopulateSettings; ReadSettings keeps
        /// whatever version the file holds.
        /// </summary>
        private const string SettingsXmlVersion = "1.0";

        /// <summary>
        /// Starts as an empty cwsi whose children are null. ReadSettings replaces the whole object,
        /// while PopulateSettings replaces VelleliaClient and appSettings but keeps serialDevices.
        /// </summary>
        private cwsi _cwsiSettings = new cwsi();

        /// <summary>
        /// Raised with an empty string argument after ReadSettings and PopulateSettings; property
        /// setters and Save do not raise it.
        /// </summary>
        public event SettingsChangedEventHandler SettingsChanged;

        #endregion

        #region IClientSettings members

        /// <summary>
        /// Gets or sets the address of the CWSI Server.
        /// </summary>
        public string Address
        {
            // Server location properties read and write straight into the serverlocation node, so
            // a change is seen by ClientConfiguration at once but reaches disk only through Save.
            get { return _cwsiSettings.VelleliaClient.serverlocation.address; }
            set { _cwsiSettings.VelleliaClient.serverlocation.address = value; }
        }

        /// <summary>
        /// Gets or sets the port of the CWSI Server.
        /// </summary>
        public int Port
        {
            get { return _cwsiSettings.VelleliaClient.serverlocation.port; }
            set { _cwsiSettings.VelleliaClient.serverlocation.port = value; }
        }

        /// <summary>
        /// Gets or sets the scheme of the CWSI Server.
        /// </summary>
        public string Scheme
        {
            get { return _cwsiSettings.VelleliaClient.serverlocation.scheme; }
            set { _cwsiSettings.VelleliaClient.serverlocation.scheme = value; }
        }

        /// <summary>
        /// Gets or sets the endpoint of the CWSI Server.
        /// </summary>
        public string Endpoint
        {
            get { return _cwsiSettings.VelleliaClient.serverlocation.endpoint; }
            set { _cwsiSettings.VelleliaClient.serverlocation.endpoint = value; }
        }

        /// <summary>
        /// Gets or sets should the connection be secure.
        /// </summary>
        public bool IsSecure
        {
            // Compares exactly and case-sensitively, so "WSS" counts as not secure. A null scheme
            // makes Equals throw, and setting false overwrites any scheme with "ws".
            get { return _cwsiSettings.VelleliaClient.serverlocation.scheme.Equals("wss"); }
            set { _cwsiSettings.VelleliaClient.serverlocation.scheme = value ? "wss" : "ws"; }
        }

        /// <summary>
        /// Gets or sets reconnect attempts
        /// </summary>
        public int ReconnectAttempts
        {
            get { return _cwsiSettings.VelleliaClient.reconnect.attempts; }
            set { _cwsiSettings.VelleliaClient.reconnect.attempts = value; }
        }

        /// <summary>
        /// Gets or sets reconnect timeout value. (In milliseconds)
        /// </summary>
        public int ReconnectTimeout
        {
            get { return _cwsiSettings.VelleliaClient.reconnect.timeout; }
            set { _cwsiSettings.VelleliaClient.reconnect.timeout = value; }
        }

        /// <summary>
        /// Gets or sets the subprotocol of the CWSI Server.
        /// </summary>
        public string Subprotcol
        {
            get { return _cwsiSettings.VelleliaClient.subprotocol.name; }
            set { _cwsiSettings.VelleliaClient.subprotocol.name = value; }
        }

        /// <summary>
        /// Gets or sets the user name of the CWSI Client.
        /// </summary>
        public string UserName
        {
            get { return _cwsiSettings.VelleliaClient.authentication.username; }
            set { _cwsiSettings.VelleliaClient.authentication.username = value; }
        }

        /// <summary>
        /// Gets or sets the secret of the CWSI Client.
        /// </summary>
        public string Secret
        {
            get { return _cwsiSettings.VelleliaClient.authentication.secret; }
            set { _cwsiSettings.VelleliaClient.authentication.secret = value; }
        }

        /// <summary>
        /// Gets or sets if the connection is done automatically.
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                // Takes the first appSettings entry whose key is exactly "AutoConnect" and
                // converts its value with Convert.ToBoolean. A missing entry gives false, "True"
                // gives true, and text that is not a boolean throws FormatException.
                return _cwsiSettings.appSettings.Where(add => add.key.Equals("AutoConnect")).Select(add => Convert.ToBoolean(add.value)).FirstOrDefault();
            }
            set
            {
                // Updates every entry with that key but never adds one, so if the key is absent
                // the value is dropped. bool.ToString writes "True" or "False", which the getter
                // parses back.
                foreach (var x in _cwsiSettings.appSettings.Where(x => x.key.Equals("AutoConnect")))
                {
                    x.value = value.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        public string Language
        {
            get
            {
                // Returns null when no "Language" entry exists.
                return _cwsiSettings.appSettings.Where(add => add.key.Equals("Language")).Select(add => add.value).FirstOrDefault();
            }
            set
            {
                foreach (var x in _cwsiSettings.appSettings.Where(x => x.key.Equals("Language")))
                {
                    // A null value is stored as an empty string, so after setting null the getter
                    // returns "" rather than null.
                    x.value = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection timeout value.
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {
                // Missing key gives 0; a stored "5000" converts to 5000, and non-numeric text
                // throws FormatException.
                return _cwsiSettings.appSettings.Where(add => add.key.Equals("ConnectionTimeout")).Select(add => Convert.ToInt32(add.value)).FirstOrDefault();
            }
            set
            {
                foreach (var x in _cwsiSettings.appSettings.Where(x => x.key.Equals("ConnectionTimeout")))
                {
                    // Like the other appSettings setters, this changes existing entries only and
                    // adds none.
                    x.value = value.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the serial device settings collection.
        /// </summary>
        public IEnumerable<cwsiSerialDevice> SerialDevices
        {
            // Returns the live array, so changing an element alters the settings that the next
            // Save writes.
            get { return _cwsiSettings.serialDevices; }
            set
            {
                // Copies the sequence into a new array. Null clears the array, and the serializer
                // then writes no serialDevices element.
                _cwsiSettings.serialDevices = value != null ? value.ToArray() : null;
            }
        }

        /// <summary>
        /// Gets or sets the description of the CWSI Client.
        /// </summary>
        public string Description
        {
            get { return _cwsiSettings.VelleliaClient.clienttype.description; }
            // The private setter is used only by the constructor, which writes the machine name.
            private set { _cwsiSettings.VelleliaClient.clienttype.description = value; }
        }

        /// <summary>
        /// Gets the CWSI Clients runtime configuration.
        /// </summary>
        public ICWSIClientConfiguration ClientConfiguration
        {
            get
            {
                // Version attributes are read from the assemblies that declare the attribute
                // types, not from the running application.
                ServerApiVersionAttribute serverApiVersionAttribute =
                        AssemblyAttributeResolver<ServerApiVersionAttribute>
                            .GetAttributeFromAssembly(typeof(ServerApiVersionAttribute).Assembly);

                ClientApiVersionAttribute clientApiVersionAttribute =
                        AssemblyAttributeResolver<ClientApiVersionAttribute>
                            .GetAttributeFromAssembly(typeof(ClientApiVersionAttribute).Assembly);

                // The secret is hashed once here, and that same hash goes into both the
                // configuration's Secret and the Secret header.
                var secret = HashBuilder.BuildHashForSecret(Secret);

                var cwsiClientConfiguration = new CWSIClientConfiguration();

                cwsiClientConfiguration.Location = string.Format("{0}://{1}:{2}/{3}", Scheme, Address, Port, Endpoint);
                cwsiClientConfiguration.Secret = secret;
                // ToLower uses the current culture; a null subprotocol throws
                // NullReferenceException.
                cwsiClientConfiguration.SubProtocol = Subprotcol.ToLower();

                // The headers carry the ClientType enum name, the user name, the hashed secret,
                // the description and the server API version formatted with "G".
                cwsiClientConfiguration.CustomHeaders = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("ClientType", ClientType.Cwsi.ToString()),
                    new KeyValuePair<string, string>("UserName", UserName),
                    new KeyValuePair<string, string>("Secret", secret),
                    new KeyValuePair<string, string>("Description", Description),
                    new KeyValuePair<string, string>("ServerApiVersion", serverApiVersionAttribute.Version.ToString("G"))
                };

                cwsiClientConfiguration.ServerApiVersion = serverApiVersionAttribute.Version;
                cwsiClientConfiguration.ClientApiVersion = clientApiVersionAttribute.Version;
                cwsiClientConfiguration.ReconnectAttempts = ReconnectAttempts;
                cwsiClientConfiguration.ReconnectTimeout = ReconnectTimeout;

                return cwsiClientConfiguration;
            }
        }

        /// <summary>
        /// Save settings to appdata folder.
        /// </summary>
        /// <returns>Was the settings changed or not</returns>
        public bool Save()
        {
            // Save writes only after SettingsHaveBeenChanged reports a difference, so calling it
            // repeatedly without edits touches the disk once at most.
            XmlSerializer serializer = new XmlSerializer(typeof(cwsi));

            // When the file does not exist, the comparison is made against empty text, so the
            // serialized settings always count as changed and the file gets created.
            bool settingsChanged = SettingsHaveBeenChanged();

            if (settingsChanged)
            {
                // StreamWriter replaces the whole file and writes UTF-8. This matches the UTF-8
                // declaration produced by the in-memory comparison writer, so an unchanged tree
                // yields the same text on the next compare.
                using (TextWriter writer = new StreamWriter(_settingsPath + FileName))
                {
                    serializer.Serialize(writer, _cwsiSettings);
                }
            }
            // True means the file was written; false means its content already matched the tree.
            return settingsChanged;

        }

        /// <summary>
        /// Compare current settings to possible settings file
        /// </summary>
        /// <returns>Was the settings file changed or not</returns>
        public bool SettingsHaveBeenChanged()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(cwsi));

            string originalXml = "";

            //if settings file doesn't exist, don't read it
            if (System.IO.File.Exists(_settingsPath + FileName))
            {
                using (TextReader reader = new StreamReader(_settingsPath + FileName))
                {
                    //read settings file
                    originalXml = reader.ReadToEnd();
                }
            }

            // Compares hash codes of the two strings; identical texts always produce identical
            // hashes.
            int originalXmlHash = originalXml.GetHashCode();

            //change current settings to xml
            string currentXml = "";
            // A plain StringWriter reports UTF-16, which would make the XML declaration differ
            // from the UTF-8 file on every compare. This writer reports UTF-8 instead.
            using ( TextWriter stringWriter = new StringWriterWithEncoding(Encoding.UTF8))
            {
                serializer.Serialize(stringWriter, _cwsiSettings);
                currentXml = stringWriter.ToString();

            }

            if (currentXml.GetHashCode() != originalXmlHash)
            {
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Reset settings to default values.
        /// </summary>
        public void ResetSettings()
        {
            // Language is read before the file is deleted so that the reset keeps the user's
            // language instead of the app-settings default.
            string language = Language;
            // Deleting the file first makes the following Save find no file and write the defaults
            // unconditionally. Description comes back from the configuration section here, not
            // from the machine name that the constructor sets. Serial devices are kept but
            // disabled, with their ports cleared.
            DeleteSettingsFile();
            PopulateSettings(language);
            Save();
        }

        /// <summary>
        /// Undo the changes in settings
        /// </summary>
        public void UndoChanges()
        {
            // Discards unsaved edits by deserializing the file again. If the file was deleted,
            // StreamReader throws FileNotFoundException.
            ReadSettings();
        }

        /// <summary>
        /// Deletes the settings file in appData.
        /// </summary>
        public void DeleteSettingsFile()
        {
            // File.Delete does nothing when the file is absent, but it throws if the folder itself
            // is missing.
            System.IO.File.Delete(_settingsPath + FileName);
        }


        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientSettings" /> class.
        /// </summary>
        public ClientSettings(IVelleliaClientSection velleliaClientSection, IAppSettings appSettings, IProductInformation productInformation)
        {
            if (velleliaClientSection == null) throw new ArgumentNullException("velleliaClientSection");
            if (appSettings == null) throw new ArgumentNullException("appSettings");
            if (productInformation == null) throw new ArgumentNullException("productInformation");

            _velleliaClientSection = velleliaClientSection;
            _appSettings = appSettings;
            // Combines the roaming application data folder, a fixed subfolder and the product
            // version, so each version keeps its own settings file.
            _settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vellelia Oy Ab\CWSI\"
                + productInformation.Version;

            // The folder must exist before InitializeXmlFile can write a new file into it.
            CreateAppDataFolder();
            InitializeXmlFile();
            // Setting the machine name after loading and then saving means the file's description
            // is rewritten on every start whenever it differs.
            Description = Environment.MachineName;
            Save();


        }

        /// <summary>
        /// Read settings file from Appdata folder to _cwsiSettings.
        /// </summary>
        private void ReadSettings()
        {
            // Replaces the whole tree with the file's content. Malformed XML makes Deserialize
            // throw InvalidOperationException, which escapes the constructor when called from
            // there.
            using (TextReader reader = new StreamReader(_settingsPath + FileName))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(cwsi));

                _cwsiSettings = (cwsi)deserializer.Deserialize(reader);
            }

            if (SettingsChanged != null) SettingsChanged(this, new SettingsChangedEventArgs(string.Empty));

        }

        /// <summary> 
        /// Create settings folder in appdata folder. 
        /// </summary>
        private void CreateAppDataFolder()
        {
            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists(_settingsPath))
                System.IO.Directory.CreateDirectory(_settingsPath);
        }

        /// <summary>
        /// Populates setting file with default settings
        /// </summary>
        /// <param name="language">Language setting populated separately based on does file exist already or not.</param>
        private void PopulateSettings(string language = null)
        {
            _cwsiSettings.version = SettingsXmlVersion;
            // Defaults come from the configuration section. A blank or whitespace user name there
            // falls back to the current Windows user name, and the client type is fixed as "Cwsi".
            _cwsiSettings.VelleliaClient = new cwsiVelleliaClient
            {
                serverlocation = new cwsiVelleliaClientServerlocation
                {
                    address = _velleliaClientSection.Address,
                    port = _velleliaClientSection.Port,
                    endpoint = _velleliaClientSection.Endpoint,
                    scheme = _velleliaClientSection.Scheme
                },
                subprotocol = new cwsiVelleliaClientSubprotocol
                {
                    name = _velleliaClientSection.Subprotcol
                },
                authentication = new cwsiVelleliaClientAuthentication
                {
                    username = string.IsNullOrWhiteSpace(_velleliaClientSection.UserName) ? Environment.UserName : _velleliaClientSection.UserName,
                    secret = _velleliaClientSection.Secret
                },
                clienttype = new cwsiVelleliaClientClienttype
                {
                    type = "Cwsi",
                    description = _velleliaClientSection.Description
                },
                reconnect = new cwsiVelleliaClientReconnect
                {
                    attempts = _velleliaClientSection.ReconnectAttempts,
                    timeout = _velleliaClientSection.ReconnectTimeout
                }
            };

            // These three keys are the only entries that the AutoConnect, ConnectionTimeout and
            // Language properties can find. The language argument wins when given; otherwise the
            // app-settings language is converted to text.
            _cwsiSettings.appSettings = new cwsiAdd[3]
            {
                new cwsiAdd
                {
                    // bool.ToString gives "True" or "False", which AutoConnect later parses back
                    // with Convert.ToBoolean.
                    key = "AutoConnect", value = _appSettings.AutoConnect.ToString()
                },
                new cwsiAdd
                {
                    key = "ConnectionTimeout", value = _appSettings.ConnectionTimeout.ToString()
                },
                new cwsiAdd
                {
                    key = "Language", value = language ?? _appSettings.Language.ToString()
                }
            };

            // Existing device entries survive a reset, so SerialDeviceSettings can still match
            // them, but each one is switched off.
            if (_cwsiSettings.serialDevices != null)
                foreach (var x in _cwsiSettings.serialDevices)
                {
                    x.enabled = false;
                    // A null port is left out of the XML, because the serializer writes no
                    // attribute for a null string.
                    x.port = null;
                }

            // Listeners are told after the tree has been fully rebuilt, so handlers reading
            // properties see the new defaults.
            if (SettingsChanged != null) SettingsChanged(this, new SettingsChangedEventArgs(string.Empty));

        }

        /// <summary>
        /// With no file present, the defaults are written straight away, because Save sees a
        /// missing file as a change.
        /// </summary>
        private void InitializeXmlFile()
        {
            if (System.IO.File.Exists(_settingsPath + FileName))
            {
                ReadSettings();
            }
            else
            {
                PopulateSettings();
                Save();
            }
        }
    }


    #region classes

    #region Settings.xml classes

    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class cwsi
    {

        /// <summary>
        /// The properties map to the root element: VelleliaClient is a child element, appSettings
        /// and serialDevices are wrapper elements holding add and serialDevice items, and version
        /// is an attribute.
        /// </summary>
        private cwsiVelleliaClient velleliaClientField;

        private cwsiAdd[] appSettingsField;

        private cwsiSerialDevice[] serialDevicesField;

        private string verField;

        public cwsiVelleliaClient VelleliaClient
        {
            get
            {
                return this.velleliaClientField;
            }
            set
            {
                this.velleliaClientField = value;
            }
        }

        /// <summary>
        /// Each entry is written as an add element with key and value attributes inside
        /// appSettings.
        /// </summary>
        [XmlArrayItem("add", IsNullable = false)]
        public cwsiAdd[] appSettings
        {
            get
            {
                return this.appSettingsField;
            }
            set
            {
                this.appSettingsField = value;
            }
        }

        [XmlAttribute()]
        public string version
        {
            get
            {
                return this.verField;
            }
            set
            {
                this.verField = value;
            }
        }

        /// <summary>
        /// When the array is null, the serialDevices element is not written at all.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("serialDevice", IsNullable = false)]
        public cwsiSerialDevice[] serialDevices
        {
            get
            {
                return this.serialDevicesField;
            }
            set
            {
                this.serialDevicesField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClient
    {

        /// <summary>
        /// Each of the five children is its own element holding attributes. A child missing from a
        /// read file stays null, and the ClientSettings accessors for it then fail.
        /// </summary>
        private cwsiVelleliaClientServerlocation serverlocationField;

        private cwsiVelleliaClientSubprotocol subprotocolField;

        private cwsiVelleliaClientAuthentication authenticationField;

        private cwsiVelleliaClientClienttype clienttypeField;

        private cwsiVelleliaClientReconnect reconnectField;

        public cwsiVelleliaClientServerlocation serverlocation
        {
            get
            {
                return this.serverlocationField;
            }
            set
            {
                this.serverlocationField = value;
            }
        }

        public cwsiVelleliaClientSubprotocol subprotocol
        {
            get
            {
                return this.subprotocolField;
            }
            set
            {
                this.subprotocolField = value;
            }
        }

        public cwsiVelleliaClientAuthentication authentication
        {
            get
            {
                return this.authenticationField;
            }
            set
            {
                this.authenticationField = value;
            }
        }

        public cwsiVelleliaClientClienttype clienttype
        {
            get
            {
                return this.clienttypeField;
            }
            set
            {
                this.clienttypeField = value;
            }
        }

        public cwsiVelleliaClientReconnect reconnect
        {
            get
            {
                return this.reconnectField;
            }
            set
            {
                this.reconnectField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClientServerlocation
    {

        /// <summary>
        /// Port is an int attribute, so a non-numeric value in the file makes deserialization fail.
        /// </summary>
        private string addressField;

        private int portField;

        private string endpointField;

        private string schemeField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int port
        {
            get
            {
                return this.portField;
            }
            set
            {
                this.portField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string endpoint
        {
            get
            {
                return this.endpointField;
            }
            set
            {
                this.endpointField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string scheme
        {
            get
            {
                return this.schemeField;
            }
            set
            {
                this.schemeField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClientSubprotocol
    {

        private string nameField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClientAuthentication
    {

        private string usernameField;

        /// <summary>
        /// The secret is kept as plain attribute text; ClientSettings hashes it only when building
        /// ClientConfiguration.
        /// </summary>
        private string secretField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string secret
        {
            get
            {
                return this.secretField;
            }
            set
            {
                this.secretField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClientClienttype
    {

        /// <summary>
        /// PopulateSettings sets type to "Cwsi"; ClientConfiguration sends the ClientType enum name
        /// instead of reading this value.
        /// </summary>
        private string typeField;

        private string descriptionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiVelleliaClientReconnect
    {

        private int attemptsField;

        /// <summary>
        /// Holds the reconnect timeout in milliseconds, as documented on
        /// ClientSettings.ReconnectTimeout.
        /// </summary>
        private int timeoutField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int attempts
        {
            get
            {
                return this.attemptsField;
            }
            set
            {
                this.attemptsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int timeout
        {
            get
            {
                return this.timeoutField;
            }
            set
            {
                this.timeoutField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiAdd
    {

        /// <summary>
        /// ClientSettings finds entries by exact, case-sensitive comparison of key.
        /// </summary>
        private string keyField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key
        {
            get
            {
                return this.keyField;
            }
            set
            {
                this.keyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class cwsiSerialDevice
    {

        /// <summary>
        /// SerialDeviceSettings matches id against each calibrator's driver_clsid and restores
        /// enabled and port from the matching entry.
        /// </summary>
        private string idField;

        private string portField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string port
        {
            get
            {
                return this.portField;
            }
            set
            {
                this.portField = value;
            }
        }

        private bool enabledField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Lets XmlSerializer write a declaration naming the chosen encoding while the text stays in
    /// memory; the content is still a .NET string, and only the reported Encoding changes.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private Encoding encoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        /// <summary>
        /// XmlSerializer reads this property to write the encoding name in the XML declaration.
        /// </summary>
        public override Encoding Encoding
        {
            get
            {
                return encoding;
            }
        }
    }
    #endregion
}
