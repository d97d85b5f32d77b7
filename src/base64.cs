/*
 * Converts text to and from Base64 by way of UTF-8 bytes. Any exception is written through
 * log_tool and turned into an empty string instead of being thrown.
 */
using dranovex.log;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace dranovex
{
    public class base64
    {
        /// <summary>
        /// The 64 Base64 characters in value order, followed by the padding character "=", 65
        /// characters in all.
        /// </summary>
        public static string base64_standard = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";
        public static string base64_BELNETIA_KEY = "*-AVSTKEYPROC=BASE64-*";

        /// <summary>
        /// Encodes the UTF-8 bytes of code_type, so "hi" (bytes 0x68 0x69) gives "aGk=". A null
        /// input throws inside the try and ends as a log line and "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeBase64(string code_type, string code = "PHRyPjx0ZD7kvaDlpb3llYo8L3RkPjwvdHI+")
        {
            try
            {
                Encoding encode = Encoding.UTF8;
                byte[] bytedata = encode.GetBytes(code_type);
                string base64 = Convert.ToBase64String(bytedata, 0, bytedata.Length);
                return base64;
            }
            catch (Exception ex)
            {
                log.log_tool.add_log("" + ex.Message + " " + ex.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Invalid Base64 throws FormatException, which is logged before "" is returned, the same
        /// result as decoding an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string code_type, string code = "PHRyPjx0ZD7kvaDlpb3llYo8L3RkPjwvdHI+")
        {

            try
            {
                byte[] bytedata = Convert.FromBase64String(code_type);

                return Encoding.UTF8.GetString(bytedata);

            }
            catch (Exception ex)
            {
                log.log_tool.add_log("" + ex.Message + " " + ex.StackTrace);
            }

            return "";


        }
    }
}
