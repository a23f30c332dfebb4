using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Core.Component.Api.ComponentModel;
#if CF
using SystemEx = Peldevio.ApplicationFramework.Common.CF;
#endif

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// External .NET CF Rescot Control
    /// </summary>
    public abstract class RescoHostCF : ThirdPartyHostCF
    {
        /// <summary>
        /// Gets the IRescoControl interface of the control
        /// </summary>
        IRescoControl HostedIRescoControl
        {
            get
            {
                return (IRescoControl)HostedControl;
            }
        }
        /// <summary>
        /// Foreground Color
        /// </summary>
        public virtual Color Foreground
        {
            get
            {
                return HostedIRescoControl.Foreground;
            }
            set
            {
                HostedIRescoControl.Foreground = value;
            }
        }

        /// <summary>
        /// Background Color
        /// </summary>
        public virtual BrushCF Background
        {
            get
            {
                return HostedIRescoControl.Background;
            }
            set
            {
                HostedIRescoControl.Background = value;
            }
        }

        /// <summary>
        /// Border Color
        /// </summary>
        public virtual Color BorderColor
        {
            get
            {
                return HostedIRescoControl.BorderColor;
            }
            set
            {
                HostedIRescoControl.BorderColor = value;
            }
        }
    
        /// <summary>
        /// Border Thickness in pixel size
        /// </summary>
        [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.ExtendedThicknessConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual int BorderThickness
        {
            get
            {
                return HostedIRescoControl.BorderThickness;
            }
            set
            {
                HostedIRescoControl.BorderThickness = value;
            }
        }

        /// <summary>
        /// Gets min value of TouchSensitivity(sensitive-ness, scroll)
        /// </summary>
        public const double MinimumTouchScrollSensitivity = 0;

        /// <summary>
        /// Gets max value of TouchSensitivity(sensitive-ness, scroll)
        /// </summary>
        public const double MaximumTouchScrollSensitivity = 50000;

        /// <summary>
        /// Gets or sets touch sensitivity of Resco controls
        /// </summary>
        public virtual int TouchScrollSensitivity
        {
            get
            {
                return HostedIRescoControl.TouchScrollSensitivity;
            }
            set
            {
                if (MinimumTouchScrollSensitivity > value)
                {
                    return;
                }
                if (MaximumTouchScrollSensitivity < value)
                {
                    return;
                }
                HostedIRescoControl.TouchScrollSensitivity = value;
            }
        }   
    }
}
