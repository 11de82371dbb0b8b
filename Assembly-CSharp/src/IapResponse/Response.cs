/*
 * Holds a serializable response record with an API version, an identifier, a method and an
 * optional nested result, and renders it as labeled multi-line text.
 */
using System;
using System.Text;

namespace IapResponse
	{
		[System.Serializable]
		public class Response
		{
			public System.String api_version;
			public System.String identifier;
			public System.String method;
			public Result result;

			public System.String ToString()
			{
				StringBuilder str = new System.Text.StringBuilder("[Response]\n");
				str.Append("api_version: " + this.api_version + "\n");
				str.Append("identifier: " + this.identifier + "\n");
				str.Append("method: " + this.method + "\n");
				// The result block is added after a blank line only when a result is present; with
				// a null result the text ends after the method line.
				if (this.result != (IapResponse.Result)null)
						{
				str.Append("\n" + this.result.ToString());
		}
		return str.ToString();
	}
	}
}
