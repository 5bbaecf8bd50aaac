/*
 * Tells the input monitor what to do over TCP: each message is one line "<sender>|<command>|<arg1>|<arg2>"
 * on a connection of its own. The input monitor need not be running; a message nobody takes is
 * dropped.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace Systool3
{
    class InputMonitorMessenger
    {
        string senderName, host;
        int port;

        public InputMonitorMessenger(string name, string address, int portNumber)
        {
            senderName = name;
            host = address;
            port = portNumber;
        }

        public bool PingSync(string command, string arg1 = "", string arg2 = "")
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    if (!client.ConnectAsync(host, port).Wait(1000))
                        return false;
                    byte[] message = Encoding.UTF8.GetBytes(senderName + "|" + command + "|" + arg1 + "|" + arg2 + "\n");
                    client.GetStream().Write(message, 0, message.Length);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
