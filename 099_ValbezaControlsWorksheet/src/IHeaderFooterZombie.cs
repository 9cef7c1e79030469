using System;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Picture of the shared header or footer shown on each page (<see cref="HeaderFooterZombie"/>).
    /// </summary>
    public interface IHeaderFooterZombie : IHeaderFooter, IZombie
    {
        void ResetVisualBrush();
        void RestoreVisualBrush();
        void Show();
        void Collapse();
        void SubscribeToZombieIsInitialized(Action handler);
        void UnsubscribeFromZombieIsInitialized(Action handler);
    }

    /// <summary>
    /// View model of <see cref="HeaderFooterZombie"/>.
    /// </summary>
    public interface IHeaderFooterZombieViewModel : IDisposable
    {
        event Action zombieIsInitialized;
        IMaybeHasPointThatSnapsToPixel SnapsToPixelItem { get; }
        TranslateTransform ItemToZombieTransform { get; }
        void ResetVisualBrush();
        void RestoreVisualBrush();
    }
}
