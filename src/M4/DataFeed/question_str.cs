/*
 * Pairs one question text with its integer id.
 */
namespace M4.DataFeed
{
	public struct question_str
	{
		public string question;

		public int question_id;
	}
}
