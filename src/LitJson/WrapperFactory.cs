/*
 * Delegate that creates a new IJsonWrapper without arguments.
 */
namespace LitJson {

	public delegate IJsonWrapper WrapperFactory ();
}
