/*
 * Two contracts: one filters idle notifications, and the other tests a window message and its
 * wParam.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
    public interface IIdleNotificationFilteringService
    {
        bool NeedToFireIdleEvent { get; }
        void Reset();
        void ForceFireIdleEvent();
    }

    public interface IMessageHitDetectionService
    {
        bool IsHit(int msg, IntPtr wParam);
    }
}
