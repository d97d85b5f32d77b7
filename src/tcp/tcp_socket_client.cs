using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace dranovex.tcp
{
    /// <summary>
    /// TCP client whose receive loop runs on the inherited worker thread and passes each received
    /// chunk to rec_socket_byte, or to the handler set with set_rec_handle.
    /// </summary>
    public class tcp_socket_client : thread.my_thread
    {
        public string g_chat_server_ip;
        public int g_chat_server_port;

        public bool g_chat_is_conn_server;
        public Socket g_client_socket;
        public int g_timeout_ms;

        bool m_is_conncted;
        Exception m_exception;
        private ManualResetEvent timeoutObject;
        bool m_cb_stop;
        private socket_rec_handle m_rec_handle;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void set_rec_handle(socket_rec_handle _handle)
        {
            m_rec_handle = _handle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool start_conn_server(string _ip, int _port, int _timeout_ms = 1500)
        {
            if (g_chat_is_conn_server)
                return true;

            // The event is reset before each attempt so that a signal left over from an earlier
            // connect cannot end the wait early.
            timeoutObject.Reset();
            m_exception = null;
            try
            {
                g_client_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Uses the field g_timeout_ms, 5000 by default, not the _timeout_ms argument,
                // which only bounds the connect wait.
                g_client_socket.SendTimeout = g_timeout_ms;
                g_client_socket.BeginConnect(_ip, _port, new AsyncCallback(_conn_cb), g_client_socket);
                // A false result means the connect timed out; a true one only means the callback
                // ran, so m_is_conncted still has to be checked. A failed attempt closes its
                // socket, which also ends a connect that is still pending.
                if (timeoutObject.WaitOne(_timeout_ms, false))
                {
                    if (!m_is_conncted)
                    {
                        g_client_socket.Close();
                        return false;
                    }
                }
                else
                {
                    g_client_socket.Close();
                    return false;
                }

                if (!g_client_socket.Connected)
                {
                    g_client_socket.Close();
                    return false;
                }
                g_chat_is_conn_server = true;

                // A receive loop that ended when the peer closed is marked stopped, so that
                // start_thread starts a new one.
                stop_thread();
                // Must be set before start_thread, because the receive loop exits straight away
                // while it is false.
                m_cb_stop = true;
                start_thread();


                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (g_client_socket != null)
                {
                    g_client_socket.Close();
                }
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void _conn_cb(IAsyncResult result)
        {
            // The late callback of an attempt that was given up signals no later attempt.
            if (result.AsyncState != g_client_socket)
            {
                return;
            }

            try
            {
                m_is_conncted = false;
                // EndConnect is only called when the socket already reports Connected; otherwise
                // the attempt counts as failed and no exception is kept.
                if (g_client_socket.Connected)
                {
                    g_client_socket.EndConnect(result);
                    m_is_conncted = true;
                }

            }
            catch (Exception ex)
            {
                m_is_conncted = false;
                m_exception = ex;
            }
            finally
            {
                timeoutObject.Set();
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void stop_client_socket()
        {
            if (g_chat_is_conn_server == false)
                return;
            // Cleared before Close so send_message stops using the socket; Close then makes the
            // blocking Receive fail and ends the loop.
            g_chat_is_conn_server = false;
            g_client_socket.Close();
            stop_thread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool send_message(byte[] _b)
        {
            if (g_chat_is_conn_server)
            {
                try
                {
                    //阻塞 只有发送完成后才会继续
                    int n = g_client_socket.Send(_b);
                    if (n == 0)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void thread_fun()
        {
            // Each Receive fills at most 1500 bytes; the handler gets this same buffer every time
            // with the valid length, so it must copy data it keeps.
            byte[] bytes = new byte[1500];
            while (m_cb_stop && g_client_socket.Connected)
            {
                try
                {
                    int recv = g_client_socket.Receive(bytes);
                    // A return of 0 means the peer closed the connection, so the socket is closed
                    // and the loop ends.
                    if (recv <= 0)
                    {
                        g_client_socket.Close();
                        break;
                    }
                    else if (recv > 0 && null != m_rec_handle)
                    {
                        //网络接收到了数据
                        m_rec_handle(bytes, recv);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            // The connection is over, so the next start_conn_server connects again.
            g_chat_is_conn_server = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void rec_socket_byte(byte[] _b, int _len)
        {
            // 网络数据

        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void cannel_thread_fun()
        {
            m_cb_stop = false;
        }



        /// <summary>
        /// Defaults only; start_conn_server takes its address from its own arguments, not from
        /// these fields.
        /// </summary>
        public tcp_socket_client()
        {

            g_chat_server_ip = "127.0.0.1";
            g_chat_server_port = 80;
            g_timeout_ms = 5000;
            timeoutObject = new ManualResetEvent(false);
            // Received data goes to rec_socket_byte until set_rec_handle names another handler.
            m_rec_handle = rec_socket_byte;
        }
    }
}
