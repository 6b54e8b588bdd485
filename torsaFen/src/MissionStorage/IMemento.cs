/*
 * A saved mission snapshot: GetState returns the stored MissionOriginator and GetDate its
 * timestamp.
 */
using System;

namespace torsaFen.MissionStorage
{
    public interface IMemento
    {
        MissionOriginator GetState();
        DateTime GetDate();
    }
}
