using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// The machine's proxy setting for the whole test run, set before any request fixes the engine's
/// HttpClient: a loopback port, refused unless a test serves it with a LoopbackProxy.
/// </summary>
public sealed class LoopbackProxy : IDisposable
{
	[ModuleInitializer]
	internal static void SetProxy()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port);
		l.Stop();
	}

	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, new Uri(Environment.GetEnvironmentVariable("HTTP_PROXY")).Port);
	/// <summary>The request lines received, in order.</summary>
	public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();

	/// <summary>Answers every request with 200 and the body that answer gives for its request line.</summary>
	public LoopbackProxy(Func<string, string> answer)
	{
		listener.Start();
		Task.Run(async () =>
		{
			try
			{
				while (true)
				{
					using var c = await listener.AcceptTcpClientAsync();
					var r = new System.IO.StreamReader(c.GetStream());
					string line = r.ReadLine();
					while (!string.IsNullOrEmpty(r.ReadLine()))
					{
					}
					Asked.Enqueue(line);
					byte[] body = Encoding.ASCII.GetBytes(answer(line));
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					c.GetStream().Write(head, 0, head.Length);
					c.GetStream().Write(body, 0, body.Length);
				}
			}
			catch (Exception)
			{
				// stopped
			}
		});
	}

	public void Dispose()
	{
		listener.Stop();
	}
}
