/*
 * Defines a callable object invoked either with an argument array or with zero to three positional
 * arguments.
 */
namespace Engine
{
	public interface Function
	{
		object Invoke(object[] args);

		object Invoke0();

		object Invoke1(object A_0);

		object Invoke2(object A_0, object A_1);

		object Invoke3(object A_0, object A_1, object A_2);
	}
}
