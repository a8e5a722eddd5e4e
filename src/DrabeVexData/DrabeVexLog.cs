/*
 * Keeps a single diagnostic message in log.txt under the app data folder. Each WriteLog call
 * replaces the whole file with a date and time header followed by the text, so only the latest
 * message survives; ReadLog returns that text, or an empty string when no file exists.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Text;
using Java.Util;
using System;
using System.IO;
using System.Text;

namespace DrareBex.DrabeVexData
{
    public class DrabeVexLog
    {
        private const string _FILE_NAME = "log.txt";
        private string _fileName;

        public DrabeVexLog()
        {
            try
            {
                // The path is fixed once per instance, and both ReadLog and WriteLog use it.
                _fileName = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), _FILE_NAME);
            }
            catch (Exception ex)
            {
                new DrabeVexLog().WriteLog(ex.ToString());
                throw new Exception(ex.ToString());
            };
        }

        public string ReadLog()
        {
            try
            {
                if(System.IO.File.Exists(_fileName))
                    return System.IO.File.ReadAllText(_fileName, System.Text.Encoding.Default);
                return "";
            }
            catch(Exception ex)
            {
                // Callers get a plain Exception whose message is the full text of the original
                // error.
                throw new Exception(ex.ToString());
            }
        }

        public void WriteLog(String text)
        {
            try
            {

            }
            finally
            {
                SimpleDateFormat df_day = new SimpleDateFormat("dd/MM/yyyy");
                SimpleDateFormat df_time = new SimpleDateFormat("HH:mm:ss");

                String info = "Date : " + df_day.Format(new Date()) + "\n";
                info += "Heure : " + df_time.Format(new Date()) + "\n";
                info += "\n";

                // Deleting first means the new entry never follows older ones in the file.
                if (System.IO.File.Exists(_fileName))
                    System.IO.File.Delete(_fileName);

                System.IO.File.WriteAllText(_fileName, info + text, System.Text.Encoding.Default);
            }
        }
    }

}
