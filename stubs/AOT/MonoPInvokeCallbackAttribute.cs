// Stand-in for Mono's AOT namespace (MonoPInvokeCallbackAttribute).
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type p_type)
		{
		}
	}
}
