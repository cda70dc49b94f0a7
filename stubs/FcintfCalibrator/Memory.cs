// Stand-in for the memory of an FCI calibrator: the instrument tags it holds, their recorded
// calibrations and its settings, kept as XML files in a folder (FCINTF_CALIBRATOR_DIR, else the
// FcintfCalibrator folder beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Fcintf_wrapper;

namespace FcintfCalibrator
{
    /// <summary>
    /// One instrument tag as downloaded, with its calibration once one is recorded.
    /// </summary>
    public class HeldTag
    {
        public string Location;
        public string Tag;
        public string Serial;
        public string SetupInstructions;
        public string CleanupInstructions;
        public COMMDEF CommDef;
        public DEVIN Input;
        public DEVOUT Output;
        public DEVRELATION Relation;
        public TEST Test;
        public string Technician;
        public string ServiceNote;
        public TEMPERATURESTD TemperatureStd = TEMPERATURESTD.celsius;
        public RESULT AsFound;
        public RESULT AsLeft;
    }

    /// <summary>
    /// Device settings: the serial port it was last opened on, the time its clock was last set to,
    /// its temperature standard and the last settings dialog asked for.
    /// </summary>
    public class Settings
    {
        public int Port;
        public DateTime ClockSetTo;
        public TEMPERATURESTD TemperatureStd = TEMPERATURESTD.celsius;
        public string LastDialog;
    }

    public static class Memory
    {
        public const string FolderVariable = "FCINTF_CALIBRATOR_DIR";

        public static string Folder
        {
            get { return Environment.GetEnvironmentVariable(FolderVariable) ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FcintfCalibrator"); }
        }

        private static string TagFolder { get { return Path.Combine(Folder, "tags"); } }

        private static string SettingsFile { get { return Path.Combine(Folder, "settings.xml"); } }

        public static Settings LoadSettings()
        {
            return File.Exists(SettingsFile) ? Read<Settings>(SettingsFile) : new Settings();
        }

        public static void Save(Settings settings)
        {
            Write(SettingsFile, settings);
        }

        /// <summary>
        /// The held tags in the order of their locations.
        /// </summary>
        public static List<HeldTag> LoadTags()
        {
            if (!Directory.Exists(TagFolder)) return new List<HeldTag>();
            return Directory.GetFiles(TagFolder, "*.xml").Select(Read<HeldTag>).OrderBy(t => int.Parse(t.Location)).ToList();
        }

        public static void Save(HeldTag tag)
        {
            Write(Path.Combine(TagFolder, tag.Location + ".xml"), tag);
        }

        /// <summary>
        /// The location after the highest one held: "1" for an empty memory.
        /// </summary>
        public static string NextLocation()
        {
            return (LoadTags().Select(t => int.Parse(t.Location)).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        public static void Clear()
        {
            if (Directory.Exists(TagFolder)) Directory.Delete(TagFolder, true);
        }

        private static T Read<T>(string file)
        {
            using (StreamReader reader = new StreamReader(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        private static void Write<T>(string file, T data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (StreamWriter writer = new StreamWriter(file))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, data);
            }
        }
    }
}
