/*
 * Keeps the most recent HTTP and JSON error text in static properties shared by every caller.
 * After a request, callers store the response body with SetLastResponseErrorMessage. They read it
 * back later through GetLastErrorDetails or DisplayLastErrorDialog. ClearLastError resets both
 * messages.
 */
namespace Jetty_Mobile.Helpers.Utility;

using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Errors;
using Newtonsoft.Json;

public class HttpUtil
{
    public static string LastResponseErrorMessage { get; set; } = "";
    public static string LastJsonConversionErrorMessage { get; set; } = "";

    /// <summary>
    /// A failure is simply a non-empty stored message, so storing "" (as a null response does)
    /// reports no failure.
    /// </summary>
    public static bool LastOperationFailed { get => LastResponseErrorMessage != ""; }
    public static bool LastJsonConversionFailed { get => LastJsonConversionErrorMessage != ""; }
    public static void ClearLastError()
    {
        LastResponseErrorMessage = "";
        LastJsonConversionErrorMessage = "";
    }

    public static bool WasJsonConversionSuccessful(string json)
    {
        bool result = true;

        // A plain substring match: a match stores the whole text, and any other input clears the
        // previous message.
        if (json.Contains("Jetty Error"))
        {
            result = false;
            LastJsonConversionErrorMessage = json;
        }
        else
        {
            LastJsonConversionErrorMessage = "";
        }

        return result;
    }

    public static bool WasOperationSuccessful(HttpResponseMessage result)
    {
        if (result == null) return false;
        return result.IsSuccessStatusCode;
    }

    public static async Task<string> GetErrorMessage(HttpResponseMessage result)
    {
        if (result == null) return "";
        return await result.Content.ReadAsStringAsync();
    }

    public static HttpErrorModel GetLastErrorDetails()
    {
        try
        {
            if (LastResponseErrorMessage == "")
            {
                return new HttpErrorModel("An unknow error occurred.");
            }
            else return JsonConvert.DeserializeObject<HttpErrorModel>(LastResponseErrorMessage);
        }
        catch (Exception)
        {
            return new HttpErrorModel(LastResponseErrorMessage);
        }
    }
    public static async Task DisplayLastErrorDialog()
    {
        try
        {
            var details = GetLastErrorDetails();
            // Falls back to status 400 when the error body has no data section. Any exception from
            // showing the dialog is discarded.
            int status = (details.data == null) ? 400 : details.data.status;

            await App.DisplayAlert($"Error: {status}", details.message, "OK");
        }
        catch (Exception)
        {
        }
    }

    public static async Task SetLastResponseErrorMessage(HttpResponseMessage result)
    {
        LastResponseErrorMessage = await GetErrorMessage(result);
    }

    public static async Task DebugResult(HttpResponseMessage result)
    {
        string content = "";
        string headers = "";

        if (result.Content != null)
        {
            content = await result.Content.ReadAsStringAsync();
        }

        if (result.Headers.Any())
        {
            foreach (var header in result.Headers)
                headers += $"\t{header.Key}: {string.Join(",", header.Value)}\r";
        }
    }
}
