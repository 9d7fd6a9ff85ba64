/*
 * Starts the Chrome build in the "Chrome Beta x86" folder next to this launcher and forwards the
 * launcher's own command-line arguments to it, re-quoted. Text read from Profile.txt in that
 * folder is put in front of those arguments. If Profile.txt is missing, Form1 is shown first and
 * the file is read after the form closes. A --user-data-dir value is rewritten to sit under the
 * launcher's folder. If Chrome.exe is absent, only a localized message is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Globalization;
using System.Diagnostics;

namespace Chrome_Beta_x86_Launcher
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {            
            // The UI culture is used only to choose the language of the not-installed message.
            CultureInfo currentCulture = CultureInfo.CurrentUICulture;            
            // Every path below is built from the launcher executable's own folder.
            string currentDirectory = Application.StartupPath;

            if (File.Exists(currentDirectory + "\\Chrome Beta x86\\Chrome.exe"))
            {
                // Each forwarded argument is appended with a leading space, which separates it
                // from the Profile.txt text it is later joined to.
                StringBuilder options = new StringBuilder();

                string[] arguments = Environment.GetCommandLineArgs();
                // Starts at 1 because element 0 of GetCommandLineArgs is the launcher's own
                // program path.
                for (int i = 1; i < arguments.Length; i++)
                {
                    // Arguments containing '=' are handled in one of three ways: a LinkID argument
                    // is passed unchanged, one containing "http" is quoted whole, and any other
                    // has only its value quoted.
                    if (arguments[i].Contains("="))
                    {
                        if (arguments[i].Contains("LinkID"))
                        {
                            options.Append(" "+arguments[i]);
                        }
                        else if (arguments[i].Contains("http"))
                        {
                            options.Append(" " + "\"" + arguments[i] + "\"");
                        }
                        else
                        {
                            // A count of 2 splits at the first '=' only, so "a=b=c" gives "a" and
                            // "b=c", which becomes a="b=c".
                            string[] parameter = arguments[i].Split(new char[] { '=' }, 2);
                            options.Append(" "+parameter[0] + "=" + "\"" + parameter[1] + "\"");
                        }
                    }
                    else if (arguments[i].Contains(".pdf") || arguments[i].Contains(" "))
                    {
                        // Windows argument parsing has already removed any surrounding quotes, so
                        // an argument with a space is quoted again to stay one argument.
                        options.Append(" " + "\"" + arguments[i] + "\"");
                    }
                    else
                    {                        
                        // Plain switches such as --incognito are passed unquoted.
                        options.Append(" "+arguments[i]);
                    }
                }
                if (!File.Exists(currentDirectory + "\\Chrome Beta x86\\Profile.txt"))
                {                    
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Application.Run returns only after the form closes.
                    Application.Run(new Form1());

                    // File.ReadAllText throws if Profile.txt still does not exist here.
                    string pathConfiguration = File.ReadAllText(currentDirectory + "\\Chrome Beta x86\\Profile.txt") + options.ToString();

                    if (pathConfiguration.Contains("--user-data-dir="))
                    {
                        string[] path = pathConfiguration.Split(new char[] { '=' }, 2);
                        // Splits at the first '=' only, so the text before it must be exactly
                        // "--user-data-dir"; any option saved ahead of it in Profile.txt becomes
                        // part of that key. Remove(0, 1) drops the value's opening quote, as
                        // Profile.txt and the forwarded key="value" arguments write it, and the
                        // quote goes back in front of the launcher's folder: "Profile" becomes
                        // "<launcher dir>\Profile", closed by the value's own closing quote.
                        string fullPath = path[0] + "=" + "\"" + currentDirectory + "\\" + path[1].Remove(0, 1);
                        Process.Start(currentDirectory + "\\Chrome Beta x86\\Chrome.exe", fullPath);
                    }
                    else
                    {
                        // Without --user-data-dir, the joined text is passed unchanged.
                        Process.Start(currentDirectory + "\\Chrome Beta x86\\Chrome.exe", pathConfiguration);
                    }                                      
                }
                else
                {
                    string pathConfiguration = File.ReadAllText(currentDirectory + "\\Chrome Beta x86\\Profile.txt") + options.ToString();

                    if (pathConfiguration.Contains("--user-data-dir="))
                    {
                        string[] path = pathConfiguration.Split(new char[] { '=' }, 2);
                        // For Profile.txt text --user-data-dir="Data", a forwarded --incognito and
                        // launcher folder C:\L, the result is --user-data-dir="C:\L\Data"
                        // --incognito.
                        string fullPath = path[0] + "=" + "\"" + currentDirectory + "\\" + path[1].Remove(0, 1);
                        Process.Start(currentDirectory + "\\Chrome Beta x86\\Chrome.exe", fullPath);
                    }
                    else
                    {
                        Process.Start(currentDirectory + "\\Chrome Beta x86\\Chrome.exe", pathConfiguration);
                    }
                }                
            }
            else
            {
                // Only "de" and "ru" are checked, and every other language gets the English text.
                if (currentCulture.TwoLetterISOLanguageName=="de")
                MessageBox.Show("Chrome ist nicht installiert", "Chrome Launcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else if (currentCulture.TwoLetterISOLanguageName == "ru")
                    MessageBox.Show("Google Chrome Portable не найден", "Chrome Launcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                MessageBox.Show("Chrome is not installed", "Chrome Launcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
