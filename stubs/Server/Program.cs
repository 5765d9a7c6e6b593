// Stand-in for the game's web service (the endpoints in src/WebService.cs), on 127.0.0.1.
// Usage: Server [port] [dataDir]   (defaults 5080 and $SERVER_DATA_DIR or ./server-data)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using BioWebApi;

static class Program
{
    const int Response_Success = 0;
    const int Response_No_Save_Data = 1;
    const int Response_Invalid_Request = 2;
    const int Response_Receipt_Refused = 3;

    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };
    static string _dataDir;

    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 5080;
        _dataDir = args.Length > 1 ? args[1] : (Environment.GetEnvironmentVariable("SERVER_DATA_DIR") ?? "server-data");
        Directory.CreateDirectory(_dataDir);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Web service stand-in on http://127.0.0.1:" + port + "/, saves in " + Path.GetFullPath(_dataDir));

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Answer(context, 500, "\"" + e.Message.Replace("\"", "'") + "\"");
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
        string body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);

        switch (path)
        {
            case "/api/getservertime":
                // UTC without a zone mark: the game parses it with DateTime.TryParse and compares
                // it with DateTime.UtcNow, and a mark would turn it into local time.
                Answer(context, 200, "\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "\"");
                break;
            case "/api/requestsavedata":
                Answer(context, 200, Serialize(SaveData(Parse<BioBeastsSaveDataRequest>(body))));
                break;
            case "/api/requestloaddata":
                Answer(context, 200, Serialize(LoadData(Parse<BioBeastsLoadDataRequest>(body))));
                break;
            case "/api/validatereceipt":
                // A billing check: there are no store keys here, so every receipt is refused.
                Answer(context, 200, Serialize(new BioBeastsValidateReceiptResponse
                {
                    ResponseData = Code(Response_Receipt_Refused, "Receipt could not be validated."),
                    PrizeCode = string.Empty
                }));
                break;
            default:
                Answer(context, 404, "\"Not found\"");
                break;
        }
    }

    static BioBeastsSaveDataResponse SaveData(BioBeastsSaveDataRequest request)
    {
        if (request == null || !IsValidUser(request.FBID, request.AccessToken))
        {
            return new BioBeastsSaveDataResponse { ResponseData = Code(Response_Invalid_Request, "Invalid request.") };
        }

        // The token proves the sign-in only; it is not kept with the save.
        request.AccessToken = null;
        string path = GetSavePath(request.FBID);
        File.WriteAllText(path + ".tmp", Serialize(request));
        File.Move(path + ".tmp", path, true);
        return new BioBeastsSaveDataResponse { ResponseData = Code(Response_Success, "Saved.") };
    }

    static BioBeastsLoadDataResponse LoadData(BioBeastsLoadDataRequest request)
    {
        if (request == null || !IsValidUser(request.FBID, request.AccessToken))
        {
            return new BioBeastsLoadDataResponse { ResponseData = Code(Response_Invalid_Request, "Invalid request.") };
        }

        string path = GetSavePath(request.FBID);
        if (!File.Exists(path))
        {
            return new BioBeastsLoadDataResponse { ResponseData = Code(Response_No_Save_Data, "No save data."), GameData = string.Empty };
        }

        BioBeastsSaveDataRequest saved = Parse<BioBeastsSaveDataRequest>(File.ReadAllText(path));
        return new BioBeastsLoadDataResponse
        {
            ResponseData = Code(Response_Success, "Loaded."),
            GameData = saved.GameData,
            BeastCount = saved.BeastCount,
            MutationCount = saved.MutationCount,
            BioBits = saved.BioBits,
            LocalTimeStamp = saved.LocalTimeStamp
        };
    }

    /// <summary>
    /// A user id names a file, so only letters and digits are taken.
    /// </summary>
    static bool IsValidUser(string fbid, string accessToken)
    {
        return !string.IsNullOrEmpty(fbid) && fbid.All(char.IsLetterOrDigit) && !string.IsNullOrEmpty(accessToken);
    }

    static string GetSavePath(string fbid)
    {
        return Path.Combine(_dataDir, fbid + ".json");
    }

    static BioBeastsResponseCode Code(int id, string message)
    {
        return new BioBeastsResponseCode { ResponseID = id, ResponseMessage = message };
    }

    static T Parse<T>(string json) where T : class
    {
        try
        {
            return JsonSerializer.Deserialize<T>(json, JsonOptions);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static string Serialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, JsonOptions);
    }

    static void Answer(HttpListenerContext context, int status, string json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
