using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CredentialManagement;
using System.Security.Cryptography;
using System.Text;
using static UtilityClass.ConfigurationHandler;
using Microsoft.Win32;

namespace UtilityClass {
    /// <summary>
    /// Holds configuration tag names, paths and display strings, plus helpers for the per-user
    /// config file, DPAPI encryption, Windows vault credentials and registry lookups.
    /// </summary>
    public class ConfigurationHandler {
        #region constants

        private const string SHARED_KEY = "TRIPLEDES_KEY_PLACEHOLDR";
        private const string SHARED_VECTOR = "SHAREDIV";

        //SylaRo ECM Navisworks Credentials
        public static string SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1 = "SylaRo_ECM_Navisworks_Server1";
        public static string SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2 = "SylaRo_ECM_Navisworks_Server2";
        public static string SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3 = "SylaRo_ECM_Navisworks_Server3";

        public static string USE_OLD_TLS_VER = "TLS";
        //Web URL1 Tag name in configuration file
        public static string WEBSERVICE_URL_1_TAG = "WebServiceURL1";
        //Web URL2 Tag name in configuration file
        public static string WEBSERVICE_URL_2_TAG = "WebServiceURL2";
        //Web URL3 Tag name in configuration file
        public static string WEBSERVICE_URL_3_TAG = "WebServiceURL3";

        public static string WEBSERVICE_URL = "WebServiceURL";

        //Username1 Tag name in configuration file
        public static string USERNAME_1_TAG = "Username1";
        //Username2 Tag name in configuration file
        public static string USERNAME_2_TAG = "Username2";
        //Username3 Tag name in configuration file
        public static string USERNAME_3_TAG = "Username3";
        //Password1 Tag name in configuration file
        public static string PASSWORD_1_TAG = "Password1";
        //Password2 Tag name in configuration file
        public static string PASSWORD_2_TAG = "Password2";
        //Password3 Tag name in configuration file
        public static string PASSWORD_3_TAG= "Password3";

        //SelectedWebServiceURL Tag name in configuration file
        public static string SELECTED_WEBSERVICE_URL_TAG = "SelectedWebServiceURL";
        //Save login details for all environments Tag name in configuration file
        public static string SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG = "loginSaveForAllEnv";
        //issue folder name in Navisworks
        public static string ISSUE_FOLDER_NAME = "SylaRo Issues";
        //RFI folder name in Navisworks
        public static string RFI_FOLDER_NAME = "SylaRo RFIs";
        //Local Application Data path for Navisworks
        public static string LOCAL_DATA_PATH = "Local\\SylaRo\\ConfigFiles\\SylaRo Plugin Navisworks\\ApplicationData\\";
        //New viewpoint display name
        public static string NEW_VIEWPOINT_CREATED_DISPLAY_NAME =  "Issue View";
        //New viewpoint display name for RFI
        public static string NEW_VIEWPOINT_CREATED_DISPLAY_NAME_RFI = "RFI View";
        //message on successful flow execution
        public static string FLOW_SUCCESS = "Success";
        //message on failed flow execution        
        public static string FLOW_FAILURE = "Fail";

        public static string versionDetails = "1.1.13";

        //Attribute key name to save selected Naviswork version
        public static string SELECTED_NAVISWORKS_VERSION = "SelectedNavisworksVersion";
        //Attribute key name to save selected Naviswork version location
        public static string SELECTED_NAVISWORKS_VERSION_LOCATION = "SelectedNavisworksVersionLocation";

        //temp data path
        public static string TEMP_DATA_PATH = "Local\\SylaRo\\ConfigFiles\\SylaRo Plugin Navisworks\\temp\\";

        //Getting issue records based on filters
        public static string SELECTED_ALL = "All";
        public static string SELECTED_ALL_TYPECODE = "ALLT";
        public static string SELECTED_ALL_STATUSCODE = "ALLS";
        public static string SELECTED_ALL_SEVERITYCODE = "ALLP";
        public static string SELECTED_ALL_RESPCODE = "ALLR";

        // Get RFIs 
        public static string SOURCE = "Navisworks_Source";
        public static string DOCTYPE_BIM = "MODELS";
        public static string DOCTYPE_DRAWMGMT = "DRAWMGMT";

        // Server type values
        public enum ServerTypeValues
        {
            /// <summary>
            /// The numbers are set explicitly so they do not shift if members are reordered.
            /// </summary>
            ENTERPRISE=0,
            CLOUD=1,
        }

        //Bookmark for Model Upload, Model Download and Show Convert
        //bookmark for Model Upload List
        public static string LAST_ENVIRONMENT_MODEL_UPLOAD = "LAST_ENVIRONMENT_MODEL_UPLOAD";
        //bookmark for Model Upload Project
        public static string LAST_PROJECT_MODEL_UPLOAD = "LAST_PROJECT_MODEL_UPLOAD";
        //bookmark for Model Download folder
        public static string LAST_FOLDER_MODEL_DOWNLOAD = "LAST_FOLDER_MODEL_DOWNLOAD";

        //Server type Tag names in configuration file
        public static string SERVER_TYPE_1_TAG = "ServerType1";
        public static string SERVER_TYPE_2_TAG = "ServerType2";
        public static string SERVER_TYPE_3_TAG = "ServerType3";
        #endregion

        #region variables
        //SylaRo ECM Credentials
        public static string SylaRo_ECM_CREDENTIALS_SERVER1 = "SylaRo_NAV_Server1";
        /// <summary>
        /// These are numbered 1 to 3 in step with the URL, username, password and server type tags.
        /// </summary>
        public static string SylaRo_ECM_CREDENTIALS_SERVER2 = "SylaRo_NAV_Server2";
        public static string SylaRo_ECM_CREDENTIALS_SERVER3 = "SylaRo_NAV_Server3";
        public static string USE_OLD_TLS_VER1 = "TLS1";
        public static string USE_OLD_TLS_VER2 = "TLS2";
        public static string USE_OLD_TLS_VER3 = "TLS3";
        /// <summary>
        /// These are process-wide mutable statics shared by every caller.
        /// </summary>
        public static string userName;
        public static string password;

        public static string serverDisplayName;

        public static string IMAGE_MGR_FLAG;
        public static string PM_DOC_FLAG;
        public static string SEARCH_DISPLAY_FLAG;

        public const string MESSAGE_CAPTION = "SylaRo ECM";
        public const string SylaRo_ECM = MESSAGE_CAPTION;
        public const string VIEW_SYLARO_ISSUE_RFI_INBROWSER_MSGTITLE = "View SylaRo Issue/RFI in browser";

        //Server Type Urls
        public static string SYLARO_CLOUD_SERVER_URL = "https://enterprise.erpcloud.example/prod/MSPluginWebService/resources/MSPluginWS/";

        //ObjectCodes
        public const string RFI_OBJECT_CODE= "PMRFI";
        public const string ISSUE_OBJECT_CODE = "DMISSUE";


        //AddIn Registry Name
        public const string ADDIN_REGISTRY_ENTRY = @"Software\SylaRo Navsiworks";

        /// <summary>
        /// These bound the valid TCP port range. 0 is excluded.
        /// </summary>
        public const int MIN_PORT_NUMBER = 1;
        public const int MAX_PORT_NUMBER = 65535;

        public const string DM_PROJECT_TYPE = "DM";
        public const string PM_PROJECT_TYPE = "PM";
        #endregion

        /// <summary>
        /// These are byte[] forms of the credentials, matching the byte[] overload of
        /// SaveCredentialsinWindowsVault.
        /// </summary>
        public static byte[] UserNameInByteArray;
        public static byte[] PasswordInByteArray;


        #region operations
        /// <summary>
        /// Returns the string from Configuration file 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValueFromConfigFile(string key)
        {
            // This returns "" when the key is absent, when it holds an empty value, or when
            // opening or reading fails. Callers cannot tell these cases apart.
            string value = "";
            try
            {
                // This path is the parent of the roaming AppData folder plus a Local subpath. For
                // example, C:\Users\<user>\AppData\Roaming becomes
                // C:\Users\<user>\AppData\Local\SylaRo\ConfigFiles\SylaRo Plugin
                // Navisworks\FenriZo.dll. OpenExeConfiguration then works on that path with
                // ".config" appended. UpdateConfigFile builds the same path, so the two must stay
                // in step.
                string userSpecificConfig = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), "Local\\SylaRo\\ConfigFiles\\SylaRo Plugin Navisworks\\FenriZo.dll");
                Configuration config = ConfigurationManager.OpenExeConfiguration(userSpecificConfig);
                Log.WriteLog("ConfigurationHandler", "GetValueFromConfigFile", "Checking " + key + "in Config file path " + config.FilePath, LogType.MESSAGE);
                if (config.AppSettings.Settings[key] != null)
                {
                    Log.WriteLog("ConfigurationHandler", "GetValueFromConfigFile", "Fetching " + key + "value from Config file", LogType.MESSAGE);
                    value = config.AppSettings.Settings[key].Value;
                }                
            }
            catch (Exception e)
            {
                Log.WriteLog("ConfigurationHandler", "GetValueFromConfigFile", e.Message + "------------StackTrace : " + e.StackTrace, LogType.EXCEPTION);
            }

            return value;
        }

        /// <summary>
        /// Function to update Configuration File
        /// </summary>
        /// <param name="key">Key to be modified in Configuration file</param>
        /// <param name="value">Value to be updated in configuration file</param>
        /// <param name="param">Boolean to denote whether key needs to be added or updated</param>
        public static void UpdateConfigFile(string key, string value, bool param)
        {
            try
            {                
                string userSpecificConfig = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), "Local\\SylaRo\\ConfigFiles\\SylaRo Plugin Navisworks\\FenriZo.dll");
                Configuration config = ConfigurationManager.OpenExeConfiguration(userSpecificConfig);
                Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", "Checking " + key + "in Config file path " + config.FilePath, LogType.MESSAGE);


                //Remove Key if found
                if (config.AppSettings.Settings[key] != null)
                {
                    Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", "Removing the key from Config file path " + config.FilePath, LogType.MESSAGE);

                    // Removing first turns the later Add into a replacement. Add on a key that
                    // already exists appends the new value to the old one after a comma instead of
                    // replacing it. When param is false, the key is only removed.
                    config.AppSettings.Settings.Remove(key);                    
                }

                //Add new key if we are updating or creating the key
                if (param)//for adding and updating the applications
                {
                    Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", "Saving Config file to path " + config.FilePath, LogType.MESSAGE);
                    config.AppSettings.Settings.Add(key, value);
                }

                // The fallback clears any entries under configProtectedData/providers in the raw
                // XML, reopens the file and repeats the remove/add. The second Save is outside
                // this inner try. If it throws, the outer catch logs it and the appSettings
                // refresh below is skipped.
                try
                {
                    Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", "Saving Config file to path " + config.FilePath, LogType.MESSAGE);
                    //Finally save the configuration file
                    config.Save(ConfigurationSaveMode.Full);
                }
                catch (ConfigurationErrorsException e)
                {
                    Log.WriteLog("ConfigurationHandler", "UpdateConfigFile(ConfigurationErrorsException)", e.Message + "-----------StackTrace: " + e.StackTrace, LogType.EXCEPTION);
                    string pathDotNetConfigPath = config.FilePath;
                    XElement xmlfile = XElement.Load(pathDotNetConfigPath);

                    if (xmlfile != null)
                    {
                        XElement config_Protected_data = xmlfile.Element("configProtectedData");
                        if (config_Protected_data != null)
                        {
                            XElement provider = config_Protected_data.Element("providers");
                            if (provider.Nodes().Count() > 0)
                            {
                                provider.RemoveNodes();
                                Log.WriteLog("ConfigurationHandler", "UpdateConfigFile(ConfigurationErrorsException)", "Modified Config File, Path:" + config.FilePath, LogType.MESSAGE);
                                xmlfile.Save(pathDotNetConfigPath);
                            }
                        }
                    }

                    // Reopen because the file was rewritten on disk, so the earlier Configuration
                    // object no longer matches it.
                    config = ConfigurationManager.OpenExeConfiguration(userSpecificConfig);
                    if (config.AppSettings.Settings[key] != null)
                    {
                        config.AppSettings.Settings.Remove(key);
                    }

                    if (param)//for adding and updating the applications
                    {
                        config.AppSettings.Settings.Add(key, value);
                    }
                    Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", e.Message, LogType.EXCEPTION);
                    config.Save(ConfigurationSaveMode.Full);
                }

                Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", "Refreshing appSettings Section", LogType.MESSAGE);
                //Refresh the Appsettings section of this app config
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception e)
            {
                // All errors end here and are only logged, so callers get no signal that the
                // update failed.
                Log.WriteLog("ConfigurationHandler", "UpdateConfigFile", e.Message + "-----------StackTrace: " + e.StackTrace, LogType.EXCEPTION);
            }

        }
        #endregion

        #region Crypto Operations
        /// <summary>
        /// Function to encrypt string using triple DES non secure solution, recommended way is to 
        /// use EncryptCredentialsUsingDataProtection and Windows vault to save creds
        /// </summary>
        /// <param name="inString">string to encrypt</param>
        /// <returns>Encrypted string</returns>        
        public static string EncryptStringUsingTripleDES(string inString)
        {
            try
            {
                // The input is encoded as ASCII, so characters outside ASCII do not come back
                // unchanged after decryption.
                ASCIIEncoding encoding = new ASCIIEncoding();
                // The key must encode to 16 or 24 bytes and the vector to exactly 8, the TripleDES
                // block size. Otherwise creating the encryptor throws CryptographicException and
                // null is returned.
                var key = encoding.GetBytes(SHARED_KEY);
                var vector = encoding.GetBytes(SHARED_VECTOR);

                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, new TripleDESCryptoServiceProvider().CreateEncryptor(key, vector), CryptoStreamMode.Write);

                var toEncrypt = encoding.GetBytes(inString);
                cryptoStream.Write(toEncrypt, 0, toEncrypt.Length);
                // FlushFinalBlock writes the padded last block. It must run before ToArray or the
                // output is cut short. With padding up to 8-byte blocks, 5 chars give 8 bytes (12
                // base64 chars) and 8 chars give 16 bytes (24 base64 chars).
                cryptoStream.FlushFinalBlock();

                var encrypted = memoryStream.ToArray();
                cryptoStream.Close();

                memoryStream.Close();
                string encryptedString = Convert.ToBase64String(encrypted);

                return encryptedString;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Function to save credentials in windows vault
        /// </summary>
        /// <param name="target">target name</param>
        /// <param name="username">username to save in vault</param>
        /// <param name="password">password to save in vault</param>
        public static void SaveCredentialsinWindowsVault(string target, string username, string password)
        {
            try
            {
                // Both username and password are DPAPI-encrypted and base64-encoded before
                // storage, so only GetCredentialsFromWindowsVault can read them back. Every
                // exception is swallowed here without logging, unlike the byte[] overload.
                Credential credentialToSave = new Credential();
                credentialToSave.Target = target;
                credentialToSave.PersistanceType = PersistanceType.LocalComputer;
                credentialToSave.Username = EncryptCredentialsUsingDataProtection(username);
                credentialToSave.Password = EncryptCredentialsUsingDataProtection(password);
                credentialToSave.Save();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Function to save credentials in windows vault
        /// </summary>
        /// <param name="target">target name</param>
        /// <param name="username">username to save in windows vault</param>
        /// <param name="password">password to save in windows vault</param>
        public static void SaveCredentialsinWindowsVault(string target, byte[] username, byte[] password)
        {
            try
            {
                Credential credentialToSave = new Credential();
                credentialToSave.Target = target;
                credentialToSave.PersistanceType = PersistanceType.LocalComputer;
                credentialToSave.Username = EncryptCredentialsUsingDataProtection(username);
                credentialToSave.Password = EncryptCredentialsUsingDataProtection(password);
                credentialToSave.Save();
            }
            catch (Exception e)
            {
                Log.WriteLog("ConfigurationHandler", "SaveCredentialsinWindowsVault", e.Message, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// Fucntion to encrypt string using DataProtection API and save it to credential manager
        /// </summary>
        /// <param name="value">String to be encrypted</param>
        /// <returns>Encrypted string</returns>
        public static string EncryptCredentialsUsingDataProtection(string value)
        {
            try
            {                
                byte[] dataToEncrypt = new UTF8Encoding().GetBytes(value);
                // Protect and both Unprotect paths must use byte-for-byte the same entropy.
                // Changing it in one place makes values already stored in the vault fail to
                // decrypt with a CryptographicException, which surfaces as null.
                byte[] entropy = { 0, 0, 0, 0, 0 };

                //Encrypt the data.
                byte[] encryptedData = ProtectedData.Protect(dataToEncrypt, entropy, DataProtectionScope.CurrentUser);
                string encryptedString = Convert.ToBase64String(encryptedData);

                return encryptedString;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Fucntion to encrypt byte[] using DataProtection API and save it to credential manager
        /// </summary>
        /// <param name="value">String to be encrypted</param>
        /// <returns>Encrypted string</returns>
        public static string EncryptCredentialsUsingDataProtection(byte[] value)
        {
            try
            {
                byte[] entropy = { 0, 0, 0, 0, 0 };

                //Encrypt the data.
                byte[] encryptedData = ProtectedData.Protect(value, entropy, DataProtectionScope.CurrentUser);
                string encryptedString = Convert.ToBase64String(encryptedData);

                return encryptedString;
            }
            catch (CryptographicException e)
            {
                Log.WriteLog("ConfigurationHandler", "EncryptCredentialsUsingDataProtection", e.Message, LogType.EXCEPTION);
                return null;
            }
        }


        /// <summary>
        /// Function to get credentials from windows vault
        /// </summary>
        /// <param name="target">target name to search in vault</param>
        /// <returns></returns>
        public static Credential GetCredentialsFromWindowsVault(string target)
        {
            try
            {
                // This returns null on any failure, including decryption or base64 errors, so a
                // null result does not by itself mean the target is absent.
                Credential credential = new Credential();
                credential.Target = target;
                credential.Load();

                String decryptedUsername = null;
                String decryptedPassword = null;
                decryptedUsername = DecryptCredentialsUsingDataProtection(credential.Username);
                decryptedPassword = DecryptCredentialsUsingDataProtection(credential.Password);

                credential.Username = decryptedUsername;
                credential.Password = decryptedPassword;

                return credential;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// FUncion to decrypt DataProtection
        /// </summary>
        /// <param name="value">string to be decrypted</param>
        /// <returns>decrypted string</returns>
        public static string DecryptCredentialsUsingDataProtection(string value)
        {
            try
            {
                // The input is expected to be the base64 text written by the encrypt overloads.
                // Since base64 is plain ASCII, the ASCII/UTF-8 round trip leaves it unchanged. Bad
                // base64 throws FormatException, which is not caught here and reaches the caller.
                // GetCredentialsFromWindowsVault turns that into null.
                byte[] dataToDecrypt = System.Text.Encoding.ASCII.GetBytes(value);
                string dataToDecrypt1 = System.Text.Encoding.UTF8.GetString(dataToDecrypt);

                byte[] fromBase64String = Convert.FromBase64String(dataToDecrypt1);

                //DataProtection
                byte[] entropy = { 0, 0, 0, 0, 0 };

                //Decrypt the data.
                byte[] decryptedData = ProtectedData.Unprotect(fromBase64String, entropy, DataProtectionScope.CurrentUser);

                //DataProtection
                UTF8Encoding encoding = new UTF8Encoding();

                // Decrypted bytes are read as UTF-8, so the byte[] overload of
                // EncryptCredentialsUsingDataProtection only round-trips UTF-8 text.
                return encoding.GetString(decryptedData);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
        #endregion 

        #region Registry
        /// <summary>
        /// HKCU is tried first. HKLM is read only when the HKCU key is missing or lacks valueName.
        /// Returns "" when neither has the value or on any error.
        /// </summary>
        public static string ReadFromRegistry(string keyName, string valueName)
        {
            string envVarValue = "";
            try
            {

                RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName);
                if (key != null && key.GetValue(valueName) != null)
                {
                    string[] valueNames = key.GetValueNames();
                    string valueNamesString = "";
                    if (valueNames != null)
                    {
                        valueNamesString = string.Join("--", valueNames);
                    }
                    Log.WriteLog("ConfigurationHandler", "ReadFromRegistry", "Key " + key.Name + " found. Values present = " + valueNamesString, LogType.MESSAGE);
                    envVarValue = key.GetValue(valueName).ToString();
                    Log.WriteLog("ConfigurationHandler", "ReadFromRegistry", "Key " + key.Name + valueName + " = " + envVarValue, LogType.MESSAGE);
                    if (envVarValue != "")
                    {
                        // This strips the last path segment. "C:\Apps\Tool\tool.exe" becomes
                        // "C:\Apps\Tool" and "C:\Apps\Tool\" becomes "C:\Apps\Tool". A value with
                        // no backslash, or with one only at position 0, is left unchanged.
                        int index = envVarValue.LastIndexOf('\\');
                        if (index > 0)
                        {
                            envVarValue = envVarValue.Remove(index);
                        }
                    }

                }
                else
                {
                    key = Registry.LocalMachine.OpenSubKey(keyName);
                    if (key != null && key.GetValue(valueName) != null)
                    {
                        string[] valueNames = key.GetValueNames();
                        string valueNamesString = "";
                        if (valueNames != null)
                        {
                            valueNamesString = string.Join("--", valueNames);
                        }

                        Log.WriteLog("ConfigurationHandler", "ReadFromRegistry(Local Machine)", "Key " + key.Name + " found. Values present = " + valueNamesString, LogType.MESSAGE);
                        envVarValue = key.GetValue(valueName).ToString();
                        Log.WriteLog("ConfigurationHandler", "ReadFromRegistry(Local Machine)", "Key " + key.Name + valueName + " = " + envVarValue, LogType.MESSAGE);
                        if (envVarValue != "")
                        {
                            int index = envVarValue.LastIndexOf('\\');
                            if (index > 0)
                            {
                                envVarValue = envVarValue.Remove(index);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteLog("ConfigurationHandler", "ReadFromRegistry", "Key Name =" 
                    + keyName + " ;valueName = " + valueName + " ; Exception=" + e.Message + " ;Stack Trace ="+e.StackTrace, LogType.EXCEPTION);
            }
            return envVarValue;
        }
        #endregion 

    }
}
