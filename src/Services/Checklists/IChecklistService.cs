/*
 * Asynchronous checklist operations: create, read, update and delete checklists, and list or
 * update the tasks of one checklist by its ID. CreateChecklist yields a nullable int, while
 * deletes and updates yield a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jetty_Mobile.Models.Checklists;

namespace Jetty_Mobile.Services.Checklists;

public interface IChecklistService
{
    Task<int?> CreateChecklist(
        ChecklistModel checklist);

    Task<bool> DeleteChecklist(
        ChecklistModel checklist);

    Task<ChecklistModel> GetChecklistDetail(
        int checklistID);

    Task<IEnumerable<ChecklistModel>> GetChecklistList();

    Task<bool> UpdateChecklist(
        ChecklistModel checklist);

    Task<IEnumerable<ChecklistTaskModel>> GetChecklistTaskList(
        int checklistID);

    Task<bool> UpdateChecklistTask(
        ChecklistTaskModel checklistTask);
}
