// Stand-in for the network RFID reader. Its firmware is MineZa.RsClass behind an HTTP server, so this is only
// that server: an HttpListener on 127.0.0.1:8888 that hands each request's path and query to one RsClass
// opened (InitHttpApi) on the serial line to stubs/RfidModule, and writes back its answer.
//   HttpReader.exe SERIAL_PORT [HTTP_PORT]   (run with LD_PRELOAD set to stubs/ptyshim.so; see stubs/line.sh)
using System;
using System.Net;
using System.Text;

class HttpReader
{
    static int Main(string[] args)
    {
        MineZa.RsClass rs = new MineZa.RsClass();
        rs.g_serial_enable = 0;     // the reader drives the module itself
        if (!rs.InitHttpApi(args[0]))
        {
            Console.Error.WriteLine("HttpReader: no module answers on " + args[0]);
            return 1;
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8888") + "/");
        listener.Start();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string result = "";
            rs.ProcessHttpApi(context.Request.RawUrl, ref result);
            byte[] body = Encoding.ASCII.GetBytes(result);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
