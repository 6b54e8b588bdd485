namespace torsaFen
{
    /// <summary>The update server's answer to the latest-version request (JSON).</summary>
    public class SoftwareVersion
    {
        public string Version { get; set; }
    }
}
