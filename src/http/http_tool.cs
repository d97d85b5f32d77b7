/*
 * Static helpers wrap HttpWebRequest to send a POST or GET, sometimes with extra headers, and
 * return the response body decoded as UTF-8. Each helper creates the request and sets the method,
 * timeout and content headers. It then opens the request stream and writes the body, and only
 * after that calls GetResponse, because headers and ContentLength can no longer change once the
 * stream is open. The string-returning helpers turn any exception inside their try into an empty
 * string, and all but get_Request first log the URL, message and stack trace. The
 * httpRequestResult helpers report success or the error text instead, and all three share
 * http_dict for their headers.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Net;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;

namespace dranovex.http
{
    public class http_tool
    {
        /// <summary>
        /// Posts data as a JSON body with the given headers and returns the whole response text, or
        /// an empty string on failure, so an empty body and an error look the same to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_Request_json(byte[] data,
            string url,
            Dictionary<string, string> _http_head,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                // The as-cast yields null for a URL whose scheme does not produce an
                // HttpWebRequest; the next assignment then throws and the catch returns an empty
                // string.
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.Method = "POST";
                // A null body leaves ContentLength unset while an empty array sets it to 0; in
                // both cases the request stream is still opened below with nothing written.
                if (data != null)
                {
                    request.ContentLength = data.Length;
                }

                if (_http_head != null)
                {
                    foreach (String key in _http_head.Keys)
                    {
                        request.Headers.Add(key, _http_head[key]);
                    }
                }

                // Timeout is in milliseconds, so the default 3000 allows three seconds for
                // GetRequestStream and for GetResponse.
                request.Timeout = _timeout;

                request.ContentType = "application/json; charset=utf-8";

                // Opening the request stream fixes the headers, so every header, ContentLength and
                // ContentType must be set above this line.
                Stream rs = request.GetRequestStream();
                if (data != null && data.Length > 0)
                {
                    rs.Write(data, 0, data.Length);
                }

                // GetResponse throws WebException for a failed connection, a timeout or a
                // non-success status such as 404, so those cases also end in the catch.
                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                // The body is decoded as UTF-8 whatever charset the server declares.
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                rs.Close();
                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                // The log entry holds the URL, the exception message and the stack trace,
                // separated by CRLF, and the method then returns an empty string instead of
                // rethrowing.
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }
        /// <summary>
        /// Same POST as post_Request_json without custom headers; the body is still labelled
        /// application/json, and a null or empty body still opens an empty request stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_Request(byte[] data, string url,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.Method = "POST";
                if (data != null)
                {
                    request.ContentLength = data.Length;
                }
                request.Timeout = _timeout;
                request.ContentType = "application/json; charset=utf-8";

                Stream rs = request.GetRequestStream();
                if (data != null && data.Length > 0)
                {
                    rs.Write(data, 0, data.Length);
                }

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                rs.Close();
                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }
        /// <summary>
        /// Form-encoded POST with custom headers. Unlike the JSON helpers, a null or empty body
        /// sets neither ContentType nor ContentLength and never opens the request stream, so rs
        /// stays null and the close below is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_Request(byte[] data
            , String url,
            Dictionary<string, string> _http_head,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                if (_http_head != null)
                {
                    foreach (String key in _http_head.Keys)
                    {
                        request.Headers.Add(key, _http_head[key]);
                    }
                }

                request.Method = "POST";
                request.Timeout = _timeout;

                Stream rs = null;
                if (data != null && data.Length > 0)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = data.Length;
                    rs = request.GetRequestStream();
                    rs.Write(data, 0, data.Length);
                }

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                if (rs != null)
                {
                    rs.Close();
                }

                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }
        /// <summary>
        /// Posts a body labelled text/xml with a UTF-8 charset, the content type of SOAP 1.1 calls;
        /// the URL comes first in the parameter list, unlike the other post helpers, and
        /// ContentType is set even when no body is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_Request_webservice(String url
            , byte[] data,
            Dictionary<string, string> _http_head,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                if (_http_head != null)
                {
                    foreach (String key in _http_head.Keys)
                    {
                        request.Headers.Add(key, _http_head[key]);
                    }
                }

                request.Method = "POST";
                request.Timeout = _timeout;
                request.ContentType = "text/xml;charset=\"utf-8\"";

                Stream rs = null;
                if (data != null && data.Length > 0)
                {
                    request.ContentLength = data.Length;
                    rs = request.GetRequestStream();
                    rs.Write(data, 0, data.Length);
                }

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                if (rs != null)
                {
                    rs.Close();
                }

                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }


        /// <summary>
        /// Posts only a slice of data: _data_len bytes starting at _data_start_pos. For a 100-byte
        /// array with start 10 and length 50, bytes 10 to 59 are sent and ContentLength is 50. A
        /// slice that runs past the end of the array makes Write throw after the stream is open,
        /// which ends in the catch. The emptiness test looks at the whole array, not at the slice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_Request(byte[] data
            , int _data_start_pos
            , int _data_len
            , String url,
            Dictionary<string, string> _http_head,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                if (_http_head != null)
                {
                    foreach (String key in _http_head.Keys)
                    {
                        request.Headers.Add(key, _http_head[key]);
                    }
                }

                request.Method = "POST";
                request.Timeout = _timeout;

                Stream rs = null;
                if (data != null && data.Length > 0)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength is the slice length, matching exactly the bytes written two
                    // lines below.
                    request.ContentLength = _data_len;
                    rs = request.GetRequestStream();
                    rs.Write(data, _data_start_pos, _data_len);
                }

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                if (rs != null)
                {
                    rs.Close();
                }

                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }


        /// <summary>
        /// Posts data as form-encoded with no custom headers; a null data throws at data.Length,
        /// which the catch logs and turns into an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string post_upload(byte[] data,
            string url,
            int _timeout = 3000)
        {
            try
            {
                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                request.ContentLength = data.Length;
                request.Timeout = _timeout;

                Stream rs = request.GetRequestStream();
                rs.Write(data, 0, data.Length);

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                rs.Close();
                receiveStream.Close();

                return text;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }

        /// <summary>
        /// Sends b as an unbuffered octet-stream body over HTTP/1.1 and returns only the first line
        /// of the response. With AllowWriteStreamBuffering false the bytes go straight to the
        /// connection, so ContentLength has to be set before GetRequestStream and must equal
        /// b.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String FileUpload(String url, byte[] b
            , int _timeout = 3000)
        {
            try
            {
                // System.Net.WebRequest is written in full because the local variable is itself
                // named WebRequest; a malformed url makes new Uri throw into the catch.
                HttpWebRequest WebRequest = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
                WebRequest.Method = "POST";
                WebRequest.AllowWriteStreamBuffering = false;
                WebRequest.Timeout = _timeout;
                WebRequest.KeepAlive = true;
                WebRequest.ProtocolVersion = HttpVersion.Version11;
                WebRequest.ContentType = "application/octet-stream";
                WebRequest.ContentLength = b.Length;
                var t = WebRequest.GetRequestStream();
                t.Write(b, 0, b.Length);
                t.Flush();
                var httpresponse = WebRequest.GetResponse();
                var res = httpresponse.GetResponseStream();
                // No encoding is given, so the reader uses UTF-8 and switches if it finds a byte
                // order mark.
                var reader = new StreamReader(res);
                // ReadLine returns the text up to the first line break, or null when the response
                // body is empty, so the result can be null rather than an empty string.
                String result = reader.ReadLine();
                t.Close();
                res.Close();
                reader.Close();
                return result;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }


        /// <summary>
        /// Behaves as FileUpload; of the two ContentType assignments only the later one,
        /// application/octet-stream, takes effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String FileUpload2(String url, byte[] b
            , int _timeout = 3000)
        {
            try
            {
                HttpWebRequest WebRequest = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
                WebRequest.Method = "POST";
                WebRequest.ContentType = "application/x-www-form-urlencoded";
                WebRequest.AllowWriteStreamBuffering = false;
                WebRequest.Timeout = _timeout;
                WebRequest.KeepAlive = true;
                WebRequest.ProtocolVersion = HttpVersion.Version11;
                WebRequest.ContentType = "application/octet-stream";
                WebRequest.ContentLength = b.Length;
                var t = WebRequest.GetRequestStream();
                t.Write(b, 0, b.Length);
                t.Flush();
                var httpresponse = WebRequest.GetResponse();
                var res = httpresponse.GetResponseStream();
                var reader = new StreamReader(res);
                String result = reader.ReadLine();
                t.Close();
                res.Close();
                reader.Close();
                return result;
            }
            catch (Exception e)
            {
                string s = "http_url:" + url;
                s += "\r\n";
                s += e.Message;
                s += "\r\n";
                s += e.StackTrace;
                log.log_tool.add_log(s);

                return "";
            }
        }

        /// <summary>
        /// GET that returns the whole UTF-8 body, or an empty string on any failure; unlike the
        /// other string helpers it writes nothing to the log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String get_Request(string url
            , int timeout = 3000)
        {
            try
            {
                HttpWebRequest ver_Request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                ver_Request.Method = "GET";
                ver_Request.Timeout = timeout;
                ver_Request.AllowWriteStreamBuffering = true;
                ver_Request.ContentType = "application/x-www-form-urlencoded";

                HttpWebResponse ver_Response = (HttpWebResponse)ver_Request.GetResponse();
                System.IO.Stream ver_ResponseStream = ver_Response.GetResponseStream();
                System.IO.StreamReader m_StreamReader = new System.IO.StreamReader(ver_ResponseStream, Encoding.UTF8);
                string m_OutputList = m_StreamReader.ReadToEnd();
                m_StreamReader.Close();
                ver_ResponseStream.Flush();
                ver_ResponseStream.Close();
                return m_OutputList;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Outcome of the helpers below: ok separates success from failure, result holds the body
        /// on success and error the exception message on failure. The constructor starts ok at
        /// false and both strings empty rather than null.
        /// </summary>
        public class httpRequestResult
        {
            public bool ok { get; set; }
            public String result { get; set; }
            public String error { get; set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public httpRequestResult()
            {
                ok = false;
                result = "";
                error = "";
            }
        }

        /// <summary>
        /// Copies every entry of _http_head onto request, and a null dictionary leaves the request
        /// unchanged. Because it can assign ContentType, a call after a default ContentType lets
        /// the caller's header replace that default, while a call before it lets the default win;
        /// post_Request2 uses the first order and the multipart FileUpload2 the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void http_dict(HttpWebRequest request, Dictionary<string, string> _http_head)
        {
            if (_http_head != null)
            {
                foreach (string s in _http_head.Keys)
                {
                    // The key "content-type", in any case, goes to the ContentType property,
                    // because Headers.Add throws ArgumentException for that restricted header.
                    if ("content-type".Equals(s.ToLower()))
                    {
                        request.ContentType = _http_head[s];
                    }
                    else
                    {
                        request.Headers.Add(s, _http_head[s]);
                    }
                }
            }
        }

        /// <summary>
        /// Posts the string _context as UTF-8 JSON and reports the outcome in an httpRequestResult
        /// instead of logging; a null _context makes GetBytes throw, giving ok false with that
        /// exception's message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static httpRequestResult post_Request2(string url
            , Dictionary<string, string> _http_head,
            string _context,
            int _timeout = 3000)
        {
            httpRequestResult ret = new httpRequestResult();
            try
            {
                // ContentLength comes from the UTF-8 byte count, not the character count: é is one
                // character but two bytes.
                Byte[] data = System.Text.Encoding.UTF8.GetBytes(_context);

                string text = string.Empty;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.Method = "POST";
                // GetBytes does not return null, so this check always passes and an empty _context
                // gives ContentLength 0.
                if (data != null)
                {
                    request.ContentLength = data.Length;
                }

                request.ContentType = "application/json; charset=utf-8";

                // Runs after the JSON ContentType so a content-type entry in _http_head replaces
                // it.
                http_dict(request, _http_head);

                request.Timeout = _timeout;

                Stream rs = request.GetRequestStream();
                if (data != null && data.Length > 0)
                {
                    rs.Write(data, 0, data.Length);
                }

                HttpWebResponse wr = request.GetResponse() as HttpWebResponse;
                Stream receiveStream = wr.GetResponseStream();
                using (StreamReader reader = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8")))
                {
                    text = reader.ReadToEnd();
                }

                rs.Close();
                receiveStream.Close();

                ret.ok = true;
                ret.result = null == text ? "" : text;
            }
            catch (Exception e)
            {
                ret.ok = false;
                ret.error = e.Message;
            }
            return ret;
        }


        /// <summary>
        /// GET with custom headers that reports its outcome in an httpRequestResult; a content-type
        /// entry in _http_head is applied to the GET through http_dict.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static httpRequestResult get_Request2(string url, Dictionary<string, string> _http_head,
            int timeout = 3000)
        {
            httpRequestResult ret = new httpRequestResult();
            try
            {
                HttpWebRequest ver_Request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                ver_Request.Method = "GET";
                ver_Request.Timeout = timeout;
                ver_Request.AllowWriteStreamBuffering = true;

                http_dict(ver_Request, _http_head);

                HttpWebResponse ver_Response = (HttpWebResponse)ver_Request.GetResponse();
                System.IO.Stream ver_ResponseStream = ver_Response.GetResponseStream();
                System.IO.StreamReader m_StreamReader = new System.IO.StreamReader(ver_ResponseStream, Encoding.UTF8);
                string m_OutputList = m_StreamReader.ReadToEnd();
                m_StreamReader.Close();
                ver_ResponseStream.Flush();
                ver_ResponseStream.Close();

                ret.ok = true;
                ret.result = null == m_OutputList ? "" : m_OutputList;
            }
            catch (Exception e)
            {
                ret.ok = false;
                ret.error = e.Message;
            }

            return ret;
        }

        /// <summary>
        /// Uploads the file at _filepath as a single multipart/form-data part named file and
        /// reports the outcome. The body is streamed in 4096-byte chunks with buffering off, so
        /// ContentLength is computed in advance from the file size plus the part header and the
        /// closing boundary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static httpRequestResult FileUpload2(
            string m_url, string _filename,
            string _filepath,
            Dictionary<string, string> _http_head,
            int _timeout = 3000)
        {
            httpRequestResult ret = new httpRequestResult();

            String filename = _filename;
            // A null name, or one of three characters or fewer such as abc, is replaced by what
            // file_tool.get_filename_not_extension returns for _filepath; a.txt, five characters,
            // is kept.
            if (null == filename || _filename.Length <= 3)
            {
                filename = file_tool.get_filename_not_extension(_filepath);
            }

            // Everything up to the try runs outside it, so a malformed m_url or a file that cannot
            // be opened throws to the caller instead of being reported in ret.
            string m_temp = "MIME upload file FileUpload::" + m_url;
            log.log_tool.add_log(m_temp);

            ////时间戳，用做boundary
            var timeStamp = DateTime.Now.Ticks.ToString("x");
            ////根据uri创建HttpWebRequest对象
            HttpWebRequest WebRequest = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(m_url));
            WebRequest.Method = "POST";
            WebRequest.AllowWriteStreamBuffering = false;
            // Timeout is fixed at 300000 ms, five minutes.
            WebRequest.Timeout = 300000;

            http_dict(WebRequest, _http_head);
            // Set after http_dict so the multipart type carrying the boundary replaces any
            // content-type header from _http_head; the server splits the body on that boundary.
            WebRequest.ContentType = "multipart/form-data;boundary=" + timeStamp;

            FileStream fileStream = new FileStream(_filepath, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fileStream);
            // The part header starts with two dashes before the boundary, and the closing line has
            // two dashes before and after it, as multipart/form-data requires.
            String boundaryStr = "--" + timeStamp;
            String ContentDisposition = "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";
            String boundaryStr2 = boundaryStr + ContentDisposition;
            // {0} receives "file" as the form field name and {1} the file name.
            string formdata = string.Format(boundaryStr2, "file", filename);

            byte[] formdataBytes = System.Text.Encoding.UTF8.GetBytes(formdata);
            byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + timeStamp + "--\r\n");
            // The total must be exact because the body is not buffered. For a 1000-byte file, a
            // 120-byte part header and a 15-digit boundary, the closing part is 2+2+15+2+2 = 23
            // bytes and ContentLength is 1143; a non-ASCII file name counts by its UTF-8 bytes.
            long length = fileStream.Length +  formdataBytes.Length + endBoundaryBytes.Length;

            WebRequest.ContentLength = length;

            try
            {
                int bufferLength = 4096;

                byte[] btArray = new byte[bufferLength];

                long contentLength = 0;

                // The first chunk is read before the request stream opens; the loop below writes
                // it and keeps reading until Read returns 0 at end of file.
                int readLength = r.Read(btArray, 0, bufferLength);  //读取文件

                //发送数据

                Stream postStream = WebRequest.GetRequestStream();

                // Writes go in the order part header, file bytes, closing boundary, which together
                // add up to the ContentLength set above.
                postStream.Write(formdataBytes, 0, formdataBytes.Length);

                while (readLength > 0)
                {
                    postStream.Write(btArray, 0, readLength);
                    contentLength += readLength;
                    readLength = r.Read(btArray, 0, bufferLength);
                }
                postStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);

                //请求完毕后关闭流
                postStream.Close();

                // The request stream was closed above to end the body, and only then is the
                // response read.
                string retString = "";
                // The using block disposes the response even when reading throws.
                using (HttpWebResponse ver_Response = (HttpWebResponse)WebRequest.GetResponse())
                {
                    Stream ver_ResponseStream = ver_Response.GetResponseStream();
                    StreamReader m_StreamReader = new System.IO.StreamReader(ver_ResponseStream, Encoding.UTF8);
                    retString = m_StreamReader.ReadToEnd();
                    ver_Response.Close();
                    m_StreamReader.Close();
                }
                ret.ok = true;
                ret.result = retString;
                return ret;
            }
            catch (Exception e)
            {
                ret.ok = false;
                ret.error = e.Message;
                return ret;
            }
            finally
            {
                // Runs after success and after failure, closing the file that was read for the
                // upload.
                fileStream.Close();
                r.Close();
            }
        }
    }
}
