/*
 * Abstracts power management: listing and activating power plans, reading the charge value and
 * charging state, and opening a control panel.
 */
using System.Collections.Generic;

namespace torsaFen.SeldaTra
{
    public interface IPowerManager
    {
        List<PowerPlan> GetPlans();
        bool IsCharging();
        PowerPlan GetCurrentPlan();
        int GetChargeValue();
        void SetActive(PowerPlan plan);
        void OpenControlPanel();
    }
}
