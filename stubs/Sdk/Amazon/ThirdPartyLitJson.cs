// Stand-in for the two types of the AWS SDK's embedded LitJson that its delegates in src/ThirdParty name; nothing
// calls a member of them.
namespace ThirdParty.Json.LitJson
{
    public interface IJsonWrapper
    {
    }

    public class JsonWriter
    {
    }
}
