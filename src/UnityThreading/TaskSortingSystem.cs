namespace UnityThreading
{
	/// <summary>
	/// Enumerates the possible ways to sort tasks.
	/// </summary>
	public enum TaskSortingSystem
	{
		/// <summary>
		/// Never sort the tasks (tasks are executed in the way they were added).
		/// </summary>
		NeverReorder,

		/// <summary>
		/// Immediately reorder all tasks when a task is being added.
		/// </summary>
		ReorderWhenAdded,

		/// <summary>
		/// Reorder all tasks before the next task is executed (after a task has executed).
		/// </summary>
		ReorderWhenExecuted
	}
}
