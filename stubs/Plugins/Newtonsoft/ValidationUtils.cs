// Stand-in for Json.NET's internal ValidationUtils (the package's own is not visible here), for src/Newtonsoft.
using System;

namespace Newtonsoft.Json.Utilities
{
	internal static class ValidationUtils
	{
		public static void ArgumentNotNull(object value, string parameterName)
		{
			if (value == null)
				throw new ArgumentNullException(parameterName);
		}
	}
}
