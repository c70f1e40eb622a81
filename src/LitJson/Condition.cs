/*
 * Internal set of five context conditions for the LitJson namespace.
 */
namespace LitJson {

	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
