/*
 * Shows a localized message box for each "/M<code>" command-line argument, taking the text from a
 * per-language INI file. Main recognizes the code, asks FindIniFilePath to locate FjRoyApp.ini,
 * and stores the result in the shared Path field. GetValues then reads every message key into
 * static fields through the Win32 profile API, and one of those fields is displayed.
 * FindIniFilePath maps the current culture's LCID to a translation folder by scanning
 * Language.ini, and falls back to LCID 1033 when the localized INI file does not exist. Path must
 * be set before GetValues runs, because IniReadValue reads from it.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;




namespace RoyMsgHandler
{
           /// <summary>
           /// P/Invoke declarations for the kernel32 INI-file (private profile) functions.
           /// </summary>
           public class Win32
        {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern Int64 WritePrivateProfileStringW(string section, string key, string val, string filePath);

        /// <summary>
        /// Because CharSet is Unicode, the marshaller binds this to the wide-character export and
        /// marshals the StringBuilder as a UTF-16 buffer of the given size.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        }


    class Program
    {
        /// <summary>
        /// Message texts filled by GetValues from the "Default" section. Each stays null until
        /// GetValues runs, and becomes an empty string when its key is absent.
        /// </summary>
        static string PelvitiaOnly = null;
        static string noBIOSDriver= null;
        static string ConfigNotUsable= null;
        static string noNet35 = null;
        static string DoesNotApply= null;
        static string noSupportOperSys= null;
        static string installSuccess= null;
        static string OperationSuccess = null;
        static string noDestFolder = null;
        static string needWritableFolder= null;
        static string inputFileNotFnd= null;
        static string notAllowedAftF= null;
        static string notAllowedAfterExtract = null;
        static string LangNotMatched = null;
        /// <summary>
        /// Full path of the FjRoyApp.ini in use. This field hides System.IO.Path inside the class,
        /// which is why FindIniFilePath spells out System.IO.Path.
        /// </summary>
        static string Path;

        static void Main(string[] args)
        {


            // The array includes the program path as its first element. That element is simply
            // skipped unless it starts with "/M".
            string[] arguments = System.Environment.GetCommandLineArgs();
            // Each matching argument shows its own box in command-line order. For example, "/M7
            // /M9" shows installSuccess and then noDestFolder.
            foreach (string argument in arguments)
            {

                if (argument.StartsWith("/M"))
                {

                    // Codes 1 to 12 must match the whole remainder exactly, so "/M1" shows
                    // PelvitiaOnly while "/M13" falls through to the code-13 branch. A bare "/M"
                    // or an unknown code shows nothing.
                    if (argument.Substring(2) == "1")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(PelvitiaOnly, "setup.exe");

                    }

                    else if (argument.Substring(2) == "2")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(noBIOSDriver, "setup.exe");
                    }
                    else if (argument.Substring(2) == "3")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(ConfigNotUsable, "setup.exe");
                    }
                    else if (argument.Substring(2) == "4")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(noNet35, "setup.exe");
                    }
                          
                   else if (argument.Substring(2) == "5")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(inputFileNotFnd, "setup.exe");
                    }
                    else if (argument.Substring(2) == "6")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(noSupportOperSys, "setup.exe");
                    }
                    else if (argument.Substring(2) == "7")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(installSuccess,"setup.exe");
                    }
                    else if (argument.Substring(2) == "8")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(OperationSuccess, "setup.exe");
                    }
                    else if (argument.Substring(2) == "9")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(noDestFolder, "setup.exe");
                    }
                    else if (argument.Substring(2) == "10")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(needWritableFolder, "setup.exe");
                    }
                    else if (argument.Substring(2) == "11")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(notAllowedAftF, "setup.exe");
                    }
                    else if (argument.Substring(2) == "12")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(notAllowedAfterExtract, "setup.exe");
                    }
                    else if (argument.Length >= 4 && argument.Substring(2, 2) == "13")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(DoesNotApply + " " + argument.Substring(4), "setup.exe");
                    }
                    else if (argument.Length >= 4 && argument.Substring(2,2) == "14")
                    {
                        Path = FindIniFilePath("\\FjRoyApp.ini");
                        GetValues();
                        MessageBox.Show(LangNotMatched, "setup.exe");
                    }
                    
                                   



                     }
            }

                   

          
        }





        private static string FindIniFilePath(string iniFileName)
        {
            // The folder containing the running assembly. Language.ini and the translation folders
            // are resolved relative to it, not to the working directory.
            string exeFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string languageFile = exeFolder + "\\Language.ini";

            int currentCultureCode = CultureInfo.CurrentCulture.LCID;
            // Formats the LCID as at least four lowercase hex digits. For example, 1031 gives
            // "0x0407" and 1033 gives "0x0409", which is the text searched for in Language.ini.
            string langCodeInHex = string.Format("{0:x4}", currentCultureCode);
            string cultureCodeStr = "0x" + langCodeInHex;

            string readLangvalue = SearchFileForText(languageFile, cultureCodeStr);
            string translationFolder = exeFolder + "\\" + readLangvalue;
            // iniFileName starts with a backslash, so this yields exeFolder\<folder>\FjRoyApp.ini.
            string iniFilePath = translationFolder + iniFileName;

            if (File.Exists(iniFilePath))
            {
                return iniFilePath;
            }

            // Fallback to 1033 (hex 0409). This path is returned whether or not the file exists,
            // and a missing file makes every IniReadValue call return an empty string.
            currentCultureCode = 1033;
            langCodeInHex = string.Format("{0:x4}", currentCultureCode);
            cultureCodeStr = "0x" + langCodeInHex;

            readLangvalue = SearchFileForText(languageFile, cultureCodeStr);
            translationFolder = exeFolder + "\\" + readLangvalue;
            iniFilePath = translationFolder + iniFileName;
            return iniFilePath;
        }



        /// <summary>
        /// Reads one key from the INI file at Path into a 320-character buffer. The API truncates
        /// longer values to fit, and a missing key or file yields the empty default.
        /// </summary>
        private static string IniReadValue(string Section, string Key)
        {
            var RetVal = new StringBuilder(320);
            Win32.GetPrivateProfileString(Section, Key, "", RetVal, 320, Path);
            return RetVal.ToString();
        }

        /// <summary>
        /// Reloads every message on each call, so each displayed box reflects the INI file's
        /// current contents. Several key names differ from their field names, for example
        /// CmdLineErrAftF fills notAllowedAftF.
        /// </summary>
        private static void GetValues()
        {
            PelvitiaOnly = IniReadValue("Default", "PelvitiaOnly");
            noBIOSDriver = IniReadValue("Default", "noBIOSDriver");
            ConfigNotUsable = IniReadValue("Default", "ConfigNotUsable");
            noNet35 = IniReadValue("Default", "noNet35");
            DoesNotApply = IniReadValue("Default", "DoesNotApply");
            OperationSuccess = IniReadValue("Default", "OperationSuccess");
            noDestFolder = IniReadValue("Default", "noDestFolder");
            needWritableFolder = IniReadValue("Default", "needWritableFolder");
            inputFileNotFnd = IniReadValue("Default", "inputFileNotFnd");
            notAllowedAftF = IniReadValue("Default", "CmdLineErrAftF");
            notAllowedAfterExtract = IniReadValue("Default", "CmdLineErrAftE");
            noSupportOperSys = IniReadValue("Default", "OperatingSysNoSupport");
            installSuccess = IniReadValue("Default", "installSuccess");
            LangNotMatched = IniReadValue("Default", "LanguageNOtSupported");

        }

        /// <summary>
        /// Returns the text after the first '=' on the first line that contains the search text,
        /// ignoring case. File.OpenText throws if the file does not exist, and that exception
        /// propagates out of Main.
        /// </summary>
        private static string SearchFileForText(string fileName, string textToSearchFor)
        {
            using (StreamReader sr = File.OpenText(fileName))
            {
                while (sr.EndOfStream == false)
                {
                    string line = sr.ReadLine();
                    // This is a substring test on the whole line, so a match may sit on either
                    // side of the '='.
                    if (line.ToUpper().Contains(textToSearchFor.ToUpper()))
                    {
                        int counter = 0;
                        // A matching line that has no '=' is skipped and scanning continues with
                        // the next line.
                        foreach (char c in line)
                        {
                            if (c == '=')
                            {
                                return line.Substring(counter + 1);
                            }

                            counter += 1;
                        }
                    }
                }
            }

            // Returned when no line matches. FindIniFilePath joins this relative folder onto the
            // executable's folder.
            return @"Langauge\EnglishUnitedStates";
        }

    }
}
