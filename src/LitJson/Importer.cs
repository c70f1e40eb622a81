/*
 * Delegate shapes that convert an input value to another value, untyped or typed.
 */
namespace LitJson {

	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
