// Stand-in for the game's server and the tracking server: a websocket that sends the messages of the file
// named on the command line and prints each frame it receives, and a form POST whose content it prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
WebApplication app = builder.Build();

List<byte[]> pushes = new List<byte[]>();
string file = args.FirstOrDefault(File.Exists);
if (file != null)
{
    foreach (string line in File.ReadAllLines(file))
    {
        if (string.IsNullOrWhiteSpace(line))
        {
            continue;
        }
        JObject push = JObject.Parse(line);
        pushes.Add(new SocketMsg((SocketCmd)(int)push["cmd"], push["data"]).Serialize());
    }
}

app.UseWebSockets();
app.Run(async context =>
{
    if (context.WebSockets.IsWebSocketRequest)
    {
        WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
        try
        {
            foreach (byte[] frame in pushes)
            {
                await socket.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, CancellationToken.None);
            }
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    SocketMsg msg = SocketMsg.Unpack(message.ToArray());
                    Print("received " + msg.cmd + " " + msg.Deserialize<JToken>().ToString(Formatting.None));
                    message.SetLength(0);
                }
            }
        }
        catch (WebSocketException)
        {
        }
    }
    else if (HttpMethods.IsPost(context.Request.Method) && context.Request.HasFormContentType)
    {
        IFormCollection form = await context.Request.ReadFormAsync();
        Print(form["content"]);
    }
});
app.Run();

static void Print(string line)
{
    Console.WriteLine(line);
    Console.Out.Flush();
}
