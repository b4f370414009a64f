// Stands in for the maker's ACL library (ACL.Net): only the members the Square gateway program calls.
namespace ACL.Net
{
    public class HttpRequest
    {
        /// <summary>The request body as text.</summary>
        public string ContentText { get; set; }
    }

    public class HttpResponse
    {
        /// <summary>The text to answer.</summary>
        public string ContentText { get; }

        public HttpResponse(string contentText)
        {
            ContentText = contentText;
        }
    }
}
