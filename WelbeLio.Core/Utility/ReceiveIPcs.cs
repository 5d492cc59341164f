/*
 * Listens for UDP datagrams on port 7788 on a background thread and parses each one as a JSON IP
 * record. It keeps a list of ids with their addresses: a new id is appended, and a known id has
 * its address overwritten. GetIPList returns the list, SetIPList replaces it, and Close stops the
 * loop, waits up to half a second and closes the socket. The list is shared between the receive
 * thread and callers without a lock.
 */
using WelbeLio.Core.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace WelbeLio.Core.Utility
{
    public class ServerReceiveIPcs
    {
        private UdpClient server;

        /// <summary>
        /// Field initialisers run before this body, so port is already 7788 when the socket binds.
        /// If the port is taken, UdpClient throws a SocketException and the thread is never
        /// started.
        /// </summary>
        public ServerReceiveIPcs()
        {
             
            //创建 IP集合对象     
            listIP = new List<IP>();
            // 创建socket，IP
            server = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            //创建线程
            thread = new Thread(ReceiveIP);
            //启动线程
            thread.IsBackground = true;
            // The socket is passed to the thread as its start argument. Because the thread is a
            // background thread, it does not keep the process alive.
            thread.Start(server);


        }


        private List<IP> listIP;

        /// <summary>
        /// 接收IP数据
        /// </summary>
        private void ReceiveIP(object obj)
        {
            UdpClient client = obj as UdpClient;
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            // The flag is only checked between datagrams. Receive blocks, so clearing the flag
            // takes effect after the next datagram arrives, or after the socket is closed and
            // Receive throws into the catch below.
            while (receive)
            {
                try
                {
                    // The bytes are decoded with the system default encoding, then re-encoded as
                    // UTF-8 inside JsonDeserializeIO before parsing.
                    string json = Encoding.Default.GetString(client.Receive(ref remote));
                    IP data = null;
                    try
                    {
                        // Malformed JSON leaves data null, and the datagram is dropped without an
                        // error.
                        data = JsonDeserializeIO<IP>(json);
                    }
                    catch
                    {
                    }
                    if (data != null)
                    {
                        bool isRepeat = false;
                        bool NormalRepeat = false;
                        // A match with a different address sets isRepeat and stops the scan. A
                        // match with the same address sets NormalRepeat and keeps scanning.
                        for (int i = 0; i < listIP.Count; i++)
                        {
                            if (listIP[i].ID == data.ID)
                            {
                                if (listIP[i].IPAdress != data.IPAdress)
                                {
                                    isRepeat = true;
                                    break;
                                }
                                else
                                {
                                    NormalRepeat = true;
                                }
                            }
                        }
                        // When neither flag is set the id is new and is appended. Otherwise every
                        // entry with that id takes the incoming address. For example, a list
                        // holding id 1 with address A, followed by a datagram with id 1 and
                        // address B, keeps one entry, now with address B.
                        if (!isRepeat && !NormalRepeat)
                            listIP.Add(data);
                        else
                        {
                            for (int i = 0; i < listIP.Count; i++)
                            {
                                if (listIP[i].ID == data.ID)
                                    listIP[i].IPAdress = data.IPAdress;
                            }
                        }
                        // After the first parsed datagram, list is listIP itself, so GetIPList
                        // returns the live list this thread keeps editing. A list obtained before
                        // that is the original empty one and never fills.
                        list = listIP;
                    }
                }
                catch
                {
                }
                // The thread pauses one millisecond between iterations, including after a caught
                // error.
                Thread.Sleep(1);
            }
        }

        //调度器和小车的IP集合
        private List<IP> list = new List<IP>();
        // 端口号
        private int port = 7788;
        /// <summary>
        /// 获取小车IP集合
        /// </summary>
        /// <returns></returns>
        public List<IP> GetIPList()
        {
            return list;
        }

        /// <summary>
        /// Both fields end up pointing at the caller's list, so later datagrams edit it directly.
        /// Passing null makes every later scan throw inside the try, so all datagrams are ignored
        /// until a list is set again.
        /// </summary>
        public void SetIPList(List<IP> li)
        {
            list = li;
            listIP = li; //接收线程在设置的集合上继续
        }
        //用于判断是否关闭监听线程UDP设备标志位
        private bool receive = true;
        //接收线程
        private Thread thread;
        /// <summary>
        /// 关闭监听线程UDP设备
        /// </summary>
        public void Close()
        {
            // Clearing the flag cannot wake a blocked Receive. Join gives the loop up to 500 ms to
            // exit, then Abort is tried, and any exception from it is swallowed.
            receive = false;
            if (thread != null)
            {
                thread.Join(500);
                try
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                        thread = null;
                    }
                    else
                        thread = null;
                }
                catch
                {
                }

                // The socket is closed only while thread is non-null. Because thread is set to
                // null above, a second call to Close skips this step.
                server.Close();
            }

        }

        /// <summary>
        /// 把Json格式字符串转换成普通类对象(Flow、Part、Document等)
        /// </summary>
        /// <param name="jsonString">Json格式字符串</param>
        /// <returns></returns>
        public T JsonDeserializeIO<T>(string jsonString)
        {

            // Without DataContract attributes, DataContractJsonSerializer maps public properties
            // by name, so incoming keys must read ID and IPAdress exactly.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                T obj = (T)ser.ReadObject(ms);
                ms.Close();
                return obj;
            }
        }


    }
}
