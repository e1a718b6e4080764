/*
 * Kind of model in the Json.NET samples; the samples use BaseClass.
 */
namespace RenleRa.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass
    }
}
