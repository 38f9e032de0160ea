/*
 * Contract for asking whether a task is still running, given an update status value.
 */
namespace Valnenix.General.TaskProgress
{
    public interface ITaskProgress
    {
        bool TaskIsStillRunning(TaskProgressDialog.UpdateTaskStatus updateTaskStatus);
    }
}
