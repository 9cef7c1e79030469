namespace Efi.CalculationAssistant
{
	/// <summary>
	/// Represents an atomar task that will be handed over to the Executor class
	/// </summary>
	public class TaskDefinition
	{
		/// <summary>
		/// Denotes the method to be called to work on the data
		/// </summary>
		public TaskAction taskAction { get; set; }

		/// <summary>
		/// Marks the method's input data
		/// </summary>
		public object inData { get; set; }

		/// <summary>
		/// Marks where the methods output should be stored
		/// </summary>
		public object outData { get; set; }
	}
}
