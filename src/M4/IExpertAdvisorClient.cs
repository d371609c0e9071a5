/*
 * Clears, adds and finds ExpertAdvisor entries; the name lookup returns only a bool.
 */
namespace M4
{
	public interface IExpertAdvisorClient
	{
		void ClearExpertAdvisors();

		void AddExpertAdvisor(ExpertAdvisor ea);

		bool FindExpertAdvisor(string name);
	}
}
