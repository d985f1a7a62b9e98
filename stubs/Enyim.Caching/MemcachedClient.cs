// Stand-in for the Enyim memcached client, which NuGet does not serve here: only the members that
// this project calls. It speaks memcached's text protocol to one server, a connection per call.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Enyim.Caching.Memcached;

namespace Enyim.Caching.Memcached
{
    public enum StoreMode
    {
        Set
    }
}

namespace Enyim.Caching
{
    public interface IMemcachedClient
    {
        bool Store(StoreMode mode, string key, object value);

        bool Remove(string key);
    }

    public class MemcachedClient : IMemcachedClient
    {
        private readonly string _host;
        private readonly int _port;

        public MemcachedClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        /// <summary>
        /// Sets the key to the value as JSON; true when the server answers STORED.
        /// </summary>
        public bool Store(StoreMode mode, string key, object value)
        {
            var data = JsonSerializer.SerializeToUtf8Bytes(value, value.GetType());
            return Send($"set {key} 0 0 {data.Length}", data) == "STORED";
        }

        public bool Remove(string key)
        {
            return Send($"delete {key}", null) == "DELETED";
        }

        /// <summary>
        /// Sends one command, with its data block if any, and returns the server's first line, or
        /// null when the server can't be reached.
        /// </summary>
        private string Send(string command, byte[] data)
        {
            try
            {
                using var client = new TcpClient(_host, _port);
                var stream = client.GetStream();
                stream.Write(Encoding.UTF8.GetBytes(command + "\r\n"));
                if (data != null)
                {
                    stream.Write(data);
                    stream.Write("\r\n"u8);
                }

                return new StreamReader(stream, Encoding.ASCII).ReadLine();
            }
            catch (Exception e) when (e is SocketException || e is IOException)
            {
                return null;
            }
        }
    }
}
