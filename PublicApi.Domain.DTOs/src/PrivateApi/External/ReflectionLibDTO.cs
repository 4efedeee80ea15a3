namespace PrivateApi.Domain.DTOs.External
{
    /// <summary>
    /// An external library the server offers the app: its name, version and download address.
    /// </summary>
    public class ReflectionLibDTO
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Url { get; set; }
    }
}
