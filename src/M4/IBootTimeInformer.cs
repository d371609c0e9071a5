/*
 * Contract for setting a status text and showing or hiding its display.
 */
namespace M4
{
	public interface IBootTimeInformer
	{
		void SetStatus(string text);

		void SetVisible(bool visible);
	}
}
