/*
 * Reads a text file line by line as UTF-8. open_file opens a read-only stream and wraps it in a
 * reader, get_next_line_txt pulls lines until the end, and close_file releases both. open_file
 * must have succeeded before any read, and opening again first closes the previous file.
 */
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Net.Mail;
using System.Management;
using System.Security.Cryptography;
using System.IO.Ports;
using System.Drawing.Imaging;
using System.Media;
using System.Windows.Forms;

namespace dranovex.file
{
    public class read_file_line_toolcs
    {
        public read_file_line_toolcs() { _path = ""; }
        private string _path;
        private FileStream mystream;
        private StreamReader mysr;
        private bool bEnd;
        public bool open_file(string _path)
        {
            // Releases whatever a previous open left behind, so one instance can be reused for
            // several files.
            close_file();

            this._path = _path;

            try
            {
                mystream = new FileStream(_path, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                mystream = null;
            }

            if (null == mystream)
            {
                return false;
            }

            try
            {
                mysr = new StreamReader(mystream, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                mysr = null;
            }

            if (null == mysr)
            {
                // The stream opened but no reader could be built, so the stream is closed before
                // reporting failure.
                mystream.Close();
                return false;
            }

            bEnd = false;

            return true;
        }

        public void close_file()
        {
            // Close errors are swallowed and the fields are set to null, so a second call, or a
            // call before any open, does nothing.
            try
            {
                if (mysr != null)
                {
                    mysr.Close();
                    mysr = null;
                }
            }
            catch (Exception ex)
            {
            }

            try
            {
                if (mystream != null)
                {
                    mystream.Close();
                    mystream = null;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public string
            get_next_line_txt()
        {
            if (false == bEnd)
            {
                string str = mysr.ReadLine();
                if (null == str)
                {
                    // After the end is reached, bEnd blocks further reads and every later call
                    // returns an empty string; a blank line in the file also comes back as an
                    // empty string.
                    bEnd = true;
                    str = "";
                }
                return str;
            }

            return "";
        }
    }
}
