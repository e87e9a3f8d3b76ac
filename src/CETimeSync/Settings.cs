/*
 * Loads fifteen string settings from an XML file in the application's base directory into a shared
 * NameValueCollection when the type is first used. Each static property reads or replaces one
 * entry by the same key the static constructor stored it under, so every value is a string and a
 * setter changes only the in-memory collection. The constants hold fixed file names, line prefixes
 * and dialog labels.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Specialized;
using System.Xml;

namespace CETimeSync
{
    class Settings
    {
        /// <summary>
        /// Holds the fifteen loaded values; stays null when the static constructor returns at the
        /// first check, and any property access then throws NullReferenceException.
        /// </summary>
        private static NameValueCollection __APPSETTINGS;
        private static string __PATH;
        static Settings()
        {
            // Returning here leaves both fields unset and skips the file entirely.
            if (StringTable.Check(108)) return;
            Bootstrapper.Initialize();
            // Trimming and then appending one separator gives exactly one either way, so "C:\App\"
            // and "C:\App" both become "C:\App\" before the file name is added.
            __PATH = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            __PATH += StringTable.Get(7612);
            // An exception thrown from a static constructor reaches callers as
            // TypeInitializationException, and the type stays unusable for the rest of the
            // application domain.
            if (!File.Exists(__PATH))
            {
                throw new FileNotFoundException(__PATH + StringTable.Get(7662));
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(__PATH);
            XmlElement root = doc.DocumentElement;
            // Only the first child of the root is read, and its children are taken by position,
            // not by name, so the file order must match: node 0 fills the first key, node 14 the
            // last. Fewer than fifteen nodes, or a comment node among them, makes a lookup below
            // return null and throw NullReferenceException.
            XmlNodeList nodes = root.ChildNodes[0].ChildNodes;
            __APPSETTINGS = new NameValueCollection();
            // Every entry reads the same attribute name, StringTable.Get(7738); a node lacking it
            // also ends in NullReferenceException.
            __APPSETTINGS.Add(StringTable.Get(7706), nodes[0].Attributes[StringTable.Get(7738)].Value);  // 제품키1
            __APPSETTINGS.Add(StringTable.Get(7752), nodes[1].Attributes[StringTable.Get(7738)].Value);  // 제품키2
            __APPSETTINGS.Add(StringTable.Get(7784), nodes[2].Attributes[StringTable.Get(7738)].Value);  // 제품키3
            __APPSETTINGS.Add(StringTable.Get(7816), nodes[3].Attributes[StringTable.Get(7738)].Value);  // 제품키4
            __APPSETTINGS.Add(StringTable.Get(7848), nodes[4].Attributes[StringTable.Get(7738)].Value);  // 제품키5
            __APPSETTINGS.Add(StringTable.Get(7880), nodes[5].Attributes[StringTable.Get(7738)].Value);  // 프린터 제조사명
            __APPSETTINGS.Add(StringTable.Get(7908), nodes[6].Attributes[StringTable.Get(7738)].Value);  // 프린터 File Path
            __APPSETTINGS.Add(StringTable.Get(7934), nodes[7].Attributes[StringTable.Get(7738)].Value);  // 출력기록 보존 단위
            __APPSETTINGS.Add(StringTable.Get( 3134), nodes[8].Attributes[StringTable.Get(7738)].Value);  // 출력기록 보존 기간
            __APPSETTINGS.Add(StringTable.Get(7972), nodes[9].Attributes[StringTable.Get(7738)].Value);  // PDF Save Path
            __APPSETTINGS.Add(StringTable.Get(7990), nodes[10].Attributes[StringTable.Get(7738)].Value);  // Backup Path
            __APPSETTINGS.Add(StringTable.Get(8014), nodes[11].Attributes[StringTable.Get(7738)].Value);  // Days To Keep Data  
            __APPSETTINGS.Add(StringTable.Get(8052), nodes[12].Attributes[StringTable.Get(7738)].Value);  // DateTime short pattern
            __APPSETTINGS.Add(StringTable.Get(8088), nodes[13].Attributes[StringTable.Get(7738)].Value);  // 타임서버 IP
            __APPSETTINGS.Add(StringTable.Get(8116), nodes[14].Attributes[StringTable.Get(7738)].Value); // 시간 오차 단위(m)
        }

        /// <summary>
        /// All members are static; constructing an instance first runs the static constructor if it
        /// has not run yet.
        /// </summary>
        public Settings()
        {
            Bootstrapper.Initialize();
        }

        public static string ActivationKey1
        {
            // Get returns null for a missing key; Set replaces every value under the key with the
            // one given.
            get { return __APPSETTINGS.Get(StringTable.Get(7706)); }
            set { __APPSETTINGS.Set(StringTable.Get(7706), value); }
        }

        public static string ActivationKey2
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7752)); }
            set { __APPSETTINGS.Set(StringTable.Get(7752), value); }
        }

        public static string ActivationKey3
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7784)); }
            set { __APPSETTINGS.Set(StringTable.Get(7784), value); }
        }

        public static string ActivationKey4
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7816)); }
            set { __APPSETTINGS.Set(StringTable.Get(7816), value); }
        }

        public static string ActivationKey5
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7848)); }
            set { __APPSETTINGS.Set(StringTable.Get(7848), value); }
        }

        public static string PrinterMaker
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7880)); }
            set { __APPSETTINGS.Set(StringTable.Get(7880), value); }
        }

        public static string PrinterPath
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7908)); }
            set { __APPSETTINGS.Set(StringTable.Get(7908), value); }
        }

        /// <summary>
        /// The unit and the interval below are stored as separate raw strings, so callers must
        /// parse and combine them.
        /// </summary>
        public static string PrintIntervalUnit
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7934)); }
            set { __APPSETTINGS.Set(StringTable.Get(7934), value); }
        }

        public static string PrintInterval
        {
            get { return __APPSETTINGS.Get(StringTable.Get(3134)); }
            set { __APPSETTINGS.Set(StringTable.Get(3134), value); }
        }

        public static string PDFPath
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7972)); }
            set { __APPSETTINGS.Set(StringTable.Get(7972), value); }
        }

        public static string BackupPath
        {
            get { return __APPSETTINGS.Get(StringTable.Get(7990)); }
            set { __APPSETTINGS.Set(StringTable.Get(7990), value); }
        }

        /// <summary>
        /// Returned unparsed; a non-numeric value in the file fails only where a caller converts
        /// it.
        /// </summary>
        public static string DataRetentionDays
        {
            get { return __APPSETTINGS.Get(StringTable.Get(8014)); }
            set { __APPSETTINGS.Set(StringTable.Get(8014), value); }
        }

        public static string ShortDatePattern
        {
            get { return __APPSETTINGS.Get(StringTable.Get(8052)); }
            set { __APPSETTINGS.Set(StringTable.Get(8052), value); }
        }

        public static string TimeServerIP
        {
            get { return __APPSETTINGS.Get(StringTable.Get(8088)); }
            set { __APPSETTINGS.Set(StringTable.Get(8088), value); }
        }

        /// <summary>
        /// Like the other numeric settings, this is kept as text in minutes and must be parsed by
        /// the caller.
        /// </summary>
        public static string TimeOffsetMin
        {
            get { return __APPSETTINGS.Get(StringTable.Get(8116)); }
            set { __APPSETTINGS.Set(StringTable.Get(8116), value); }
        }

        // Names and texts the program uses beside the settings file.
        public const string DATExternalFile = "Eula.dat";
        /// <summary>
        /// Prefix text and line ending used around the value written in the file named above.
        /// </summary>
        public const string DAT_FILE_SKIP = "Licence agreement accepted: ";
        public const string DAT_FILE_TIME_END = "\r\n";
        public const string SysDateOnlyFormat = "yyyy-MM-dd";
        public const string DAT_Log = "CETimeSync.log";
        /// <summary>
        /// These prefixes and the dashed line label the parts of one error entry.
        /// </summary>
        public const string ErrorDateTimeSkip = "Date: ";
        public const string ErrorTypeSkip = "Type: ";
        public const string ErrorMessageSkip = "Message: ";
        public const string ErrorStackTraceSkip = "Stack trace: ";
        public const string ErrorBreak = "----------------------------------------";
        /// <summary>
        /// The trailing and leading spaces let a value be joined between these two texts, e.g.
        /// "Free version: " + "3" + " free synchronizations used.".
        /// </summary>
        public const string LbleWrv = "Free version: ";
        public const string LbleWrv2 = " free synchronizations used.";
        public const string LbleInfo = "Information";
        public const string LbleErr = "Error";
        public const string LbleXMLErr = "Counter file error";
    }
}
