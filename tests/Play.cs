using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host afresh for one test, with its own device storage, and keeps the game's log.
/// </summary>
public class Play : IDisposable
{
	public readonly StringBuilder Log = new StringBuilder();
	readonly string Folder = Path.Combine(Path.GetTempPath(), "mech-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>The machine's network as WWW sees it: the HTTP proxy setting points at a listener here that
	/// answers 200 while Online and 502 (offline) otherwise. Each test starts offline.</summary>
	public static bool Online;

	static Play()
	{
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
		Task.Run(async () =>
		{
			while (true)
			{
				using (TcpClient client = await proxy.AcceptTcpClientAsync())
				{
					NetworkStream stream = client.GetStream();
					await stream.ReadAsync(new byte[8192], 0, 8192);
					byte[] answer = Encoding.ASCII.GetBytes(Online ? "HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n" : "HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					await stream.WriteAsync(answer, 0, answer.Length);
				}
			}
		});
	}

	public Play(bool bBoot = true)
	{
		Online = false;
		Directory.CreateDirectory(Folder);
		EngineHost.Reset();
		// A fresh start, as a new process: no squad units pooled yet.
		GameData.unitPool.Clear();
		EngineHost.PlayerPrefsPath = Path.Combine(Folder, "playerprefs.txt");
		EngineHost.Log = line => Log.AppendLine(line);
		if (bBoot)
			Shell.Boot();
	}

	public string Do(string command)
	{
		return Shell.Run(command);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(Folder, true);
	}
}
