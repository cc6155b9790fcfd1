// Stand-in of the game's servers: what the login and the scene server share. It listens on
// 127.0.0.1, runs one thread per connection and hands each request to the handler bound to its
// command id, under the account store's lock.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    /// <summary>A request handler: the connection, the request (command id read) and its payload.</summary>
    public delegate void RequestHandler(ClientLink link, CG_CmdPacket request, byte[] raw);

    public abstract class ServerBase
    {
        protected readonly AccountStore m_store;
        protected readonly GameTables m_tables;
        readonly Dictionary<short, RequestHandler> m_handlers = new Dictionary<short, RequestHandler>();
        readonly string m_name;
        TcpListener m_listener;
        protected readonly List<ClientLink> m_links = new List<ClientLink>();

        protected ServerBase(string name, AccountStore store, GameTables tables)
        {
            m_name = name;
            m_store = store;
            m_tables = tables;
        }

        public int Port { get; private set; }

        /// <summary>Binds a command id; a second binding of the same id is a numbering clash.</summary>
        protected void On(int cmd, RequestHandler handler)
        {
            short id = (short)cmd;
            if (m_handlers.ContainsKey(id))
            {
                ClientLink.Log(string.Format("{0}: command {1} bound twice ({2} and {3})", m_name, id, m_handlers[id].Method.Name, handler.Method.Name));
                return;
            }
            m_handlers[id] = handler;
        }

        public void Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            ClientLink.Log(string.Format("{0} server listening on 127.0.0.1:{1}", m_name, Port));
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Name = m_name + " accept";
            accept.Start();
        }

        /// <summary>Connections of this server whose role is the given one.</summary>
        public ClientLink FindLink(int roleDataId)
        {
            lock (m_links)
            {
                return m_links.Find(p => !p.Closed && p.Role != null && p.Role.DataId == roleDataId);
            }
        }

        public List<ClientLink> Links()
        {
            lock (m_links)
            {
                return m_links.FindAll(p => !p.Closed && p.Role != null);
            }
        }

        /// <summary>Called (under the store lock) when a connection ends.</summary>
        protected virtual void OnClosed(ClientLink link)
        {
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ClientLink link = new ClientLink(client, m_name);
                lock (m_links)
                {
                    m_links.Add(link);
                }
                ClientLink.Log(string.Format("{0}: connection from {1}", m_name, client.Client.RemoteEndPoint));
                Thread reader = new Thread(() => Serve(link));
                reader.IsBackground = true;
                reader.Name = m_name + " client";
                reader.Start();
            }
        }

        void Serve(ClientLink link)
        {
            try
            {
                while (!link.Closed)
                {
                    short cmd;
                    byte[] raw;
                    CG_CmdPacket request = link.Receive(out cmd, out raw);
                    if (request == null)
                    {
                        break;
                    }
                    RequestHandler handler;
                    if (!m_handlers.TryGetValue(cmd, out handler))
                    {
                        ClientLink.Log(string.Format("{0}: no handler for command {1}", m_name, cmd));
                        continue;
                    }
                    try
                    {
                        lock (m_store.Sync)
                        {
                            handler(link, request, raw);
                        }
                    }
                    catch (InvalidOperationException exc)
                    {
                        // A request shorter than its command's layout: answer nothing, keep going.
                        ClientLink.Log(string.Format("{0}: bad request {1}: {2}", m_name, cmd, exc.Message));
                    }
                }
            }
            catch (Exception exc)
            {
                ClientLink.Log(string.Format("{0}: connection error: {1}", m_name, exc.Message));
            }
            link.Close();
            lock (m_store.Sync)
            {
                OnClosed(link);
            }
            lock (m_links)
            {
                m_links.Remove(link);
            }
            ClientLink.Log(string.Format("{0}: connection closed{1}", m_name, link.Role != null ? " (" + link.Role.Name + ")" : string.Empty));
        }
    }
}
