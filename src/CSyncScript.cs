/*
 * Streams this object's x position over TCP once per physics step. Start connects once, and
 * FixedUpdate packs a marker character and the float into a packet for Send. Send drops the packet
 * unless the socket exists, is connected and is writable. A connect or send exception nulls the
 * socket, which stops all later sends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class CSyncScript : MonoBehaviour
{
    Socket clientSocket;
    public string m_serverIP = "192.168.1.105";
    public int m_serverPort = 12345;

    public CSyncScript()
    {

    }

    // Use this for initialization
    void Start()
    {
        SocketConnect(m_serverIP, m_serverPort);
    }

    void FixedUpdate()
    {
        float x = base.transform.position.x;
        MemoryStream m = new MemoryStream();
        BinaryWriter b = new BinaryWriter(m);
        b.Write('a');
        b.Write(x);
        b.Flush();
        // With BinaryWriter's default UTF-8 encoding, 'a' takes one byte and the float four, so
        // the packet sent is 5 bytes.
        byte[] packet = m.ToArray();
        Send(packet);

        Debug.Log("len: " + m.Length.ToString());
    }

    public void SocketConnect(String serverIP, int serverPort)
    {
        clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // IPAddress.Parse runs outside the try, so a malformed address throws out of Start instead
        // of leaving the socket null.
        IPEndPoint ep = new IPEndPoint(IPAddress.Parse(serverIP), serverPort);
        try
        {
            clientSocket.Connect(ep);
            Debug.Log(" Connect Success IP: " + serverIP + " Port : " + serverPort.ToString());
        }
        catch (Exception ex)
        {
            clientSocket = null;
        }
    }

    public void Send(byte[] bytes)
    {
        if (clientSocket == null)
            return;
        if (!clientSocket.Connected)
            return;

        // A zero-timeout Poll checks writability without blocking the physics step; if the socket
        // is not writable, this packet is skipped, not queued.
        if (clientSocket.Poll(0, SelectMode.SelectWrite))
        {
            try
            {
                clientSocket.Send(bytes);
            }
            catch (Exception ex)
            {
                clientSocket = null;
            }
        }
    }

}
