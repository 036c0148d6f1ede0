/*
 * Loads checklists and checklist tasks, and posts task updates, through the _httpRequester
 * inherited from BaseService. Each of these calls builds its URL from ServiceEndpointUrls first.
 * Exceptions are passed to ErrLog and not rethrown, so callers get a fallback value instead of an
 * error: an empty list for loads, false for the update.
 */
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Models.Checklists;
using System.Collections.Generic;
using System.Text.Encodings.Web;

namespace Jetty_Mobile.Services.Checklists;

public class ChecklistService : BaseService, IChecklistService
{
    public async Task<int?> CreateChecklist(ChecklistModel checklist)
    {
        int? newID = 0;
        await Task.Delay(100);
        return newID;
    }

    public async Task<bool> DeleteChecklist(ChecklistModel checklist)
    {
        bool success = false;
        await Task.Delay(2000);
        return success;
    }

    public async Task<ChecklistModel> GetChecklistDetail(int checklistID)
    {
        await Task.Delay(100);
        return new ChecklistModel();
    }

    public async Task<IEnumerable<ChecklistModel>> GetChecklistList()
    {
        // Starts empty so that a failure in URL building or the request still returns an empty
        // list to the caller.
        List<ChecklistModel> list = new List<ChecklistModel>();
        try
        {
            string url = ServiceEndpointUrls.GetChecklists.GetURL(true);

            list = await _httpRequester.GetAsync<List<ChecklistModel>>(url);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

        return list;
    }

    public async Task<bool> UpdateChecklist(ChecklistModel checklist)
    {
        bool success = false;
        await Task.Delay(100);
        return success;
    }

    public async Task<IEnumerable<ChecklistTaskModel>> GetChecklistTaskList(int checklistID)
    {
        // Same fallback as the checklist list: an empty list stays in place if the request throws.
        List<ChecklistTaskModel> list = new List<ChecklistTaskModel>();
        try
        {
            // The checklist ID goes in as a parameter named "checklist", so the server returns
            // only that checklist's tasks.
            string url = ServiceEndpointUrls.GetChecklistTasks
                .SetParam("checklist", checklistID)
                .GetURL(true);

            list = await _httpRequester.GetAsync<List<ChecklistTaskModel>>(url);
        }
        catch (Exception ex)
        {
            ErrLog.Log(ex);
        }

        return list;
    }

    public async Task<bool> UpdateChecklistTask(ChecklistTaskModel checklistTask)
    {
        // This initial true is never returned as is: the response check replaces it, or the catch
        // sets it to false.
        bool success = true;

        try
        {
            // The task's id is set as a nameless URL parameter, and the whole task object is sent
            // as the POST body.
            string url = ServiceEndpointUrls.UpdateChecklistTask
                .SetNamelessParam(checklistTask.id)
                .GetURL(true);

            var result = await _httpRequester.PostAsync(url, checklistTask);
            // The result comes from HttpUtil's reading of the response, not from whether the call
            // threw.
            success = HttpUtil.WasOperationSuccessful(result);
        }
        catch (Exception ex)
        {
            success = false;

            ErrLog.Log(ex);
        }

        return success;
    }
}
