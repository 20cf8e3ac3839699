using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// The settings of the exe's configuration file.
    /// </summary>
    public static class Settings
    {
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EmailRecoveryPSTUI");

        /// <summary>
        /// The value of an appSettings key, "" when it is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSettingValue(string p_strKey)
        {
            return ConfigurationManager.AppSettings[p_strKey] ?? "";
        }

        /// <summary>
        /// Protects a section of the exe's configuration file. A failed save (Mono cannot protect
        /// sections and leaves the file empty) puts the file back as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void encryptConfigSection(string p_strSectionName)
        {
            Configuration objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string strOldConfig = File.ReadAllText(objConfig.FilePath);
            try
            {
                ConfigurationSection objSection = objConfig.GetSection(p_strSectionName);
                if (objSection != null && !objSection.SectionInformation.IsProtected)
                {
                    objSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                    objConfig.Save();
                }
            }
            catch (Exception ex)
            {
                File.WriteAllText(objConfig.FilePath, strOldConfig);
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
        }
    }
}
