/// <summary>
/// The answer to an HttpCallRequest.
/// </summary>
public class HttpCallResponse
{
	public int StatusCode { get; set; }
	public string DataStr { get; set; }
	public string ErrorStr { get; set; }
}
