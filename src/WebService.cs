/*
 * Holds the server endpoint URLs as string constants for loading and saving data, fetching server
 * time and validating receipts.
 */
using UnityEngine;

public class WebService
{
    public const string Load_Data_Request_Url = "https://gameapp.example/api/RequestLoadData";
    public const string Save_Data_Request_Url = "https://gameapp.example/api/RequestSaveData";
    public const string Get_Server_Time_Url = "https://gameapp.example/api/GetServerTime";
    public const string Get_Nuclear_Bundle_Code = "https://gameapp.example/api/ValidateReceipt";
}
