/*
 * Holds an error reply's request id, code and message as a serializable data object, and formats
 * them as a labelled multi-line text block.
 */
namespace IapError
{
    using System;
    [System.Serializable]
    public class Error
    {
        public string requestId;
        public string errorCode;
        public string errorMessage;

        public Error()
        {
        }

        public override string ToString()
        {
            // Each field gets its own "name: value" line under an "[Error]" header; a null field
            // prints as an empty value, because string concatenation treats null as empty.
            System.Text.StringBuilder str = new System.Text.StringBuilder("[Error]\n");
            str.Append("requestId: " + this.requestId + "\n");
            str.Append("errorCode: " + this.errorCode + "\n");
            str.Append("errorMessage: " + this.errorMessage + "\n");
            return str.ToString();
        }
    }
}
