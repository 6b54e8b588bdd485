/*
 * Pairs a power plan's display name with its identifier, and provides a factory that returns
 * PowerManager behind IPowerManager.
 */
namespace torsaFen.SeldaTra
{
    public class PowerPlan
    {
        public readonly string name;

        public System.Guid guid;

        public PowerPlan(string name, System.Guid guid)
        {
            this.name = name;
            this.guid = guid;
        }
    }

    public class PowerManagerProvider
    {
        public static IPowerManager CreatePowerManager()
        {
            return new PowerManager();
        }
    }
}
