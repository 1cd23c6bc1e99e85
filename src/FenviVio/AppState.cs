using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DigiLoop.Properties;

namespace FenviVio
{
    /// <summary>
    /// The program's own state: the amp model the window is built for, the connection choice,
    /// the canvas view and drawing settings. Model and connection are kept between runs.
    /// </summary>
    internal class AppState
    {
        internal enum eAmpModel { Basic, DL107, DL205, DL206, DL207, DL207S, DL210, DL210_20, DL211, DL250, DL407 }

        internal class View
        {
            internal PointF pageOffset = PointF.Empty;
            internal float pageScale = 1.0f;
        }

        internal eAmpModel AmpModel = eAmpModel.DL210;
        internal bool Autoconnect = false;
        internal string PortName = "";
        internal bool UseUsb = false;
        internal View currentView = new View();
        internal SmoothingMode GraphicsQuality = SmoothingMode.AntiAlias;
        internal Color InputGraticuleColor = Color.FromArgb(160, 160, 160);

        private MainForm parent;

        internal AppState(MainForm parent)
        {
            this.parent = parent;
        }

        internal void Load(MainForm parent)
        {
            this.parent = parent;
            Settings settings = Settings.Default;
            eAmpModel model;
            // An unknown name keeps the default model.
            if (Enum.TryParse(settings.AmpModel, out model))
            {
                AmpModel = model;
            }
            Autoconnect = settings.Autoconnect;
            PortName = settings.PortName;
            UseUsb = settings.UseUsb;
        }

        internal void Save()
        {
            Settings settings = Settings.Default;
            settings.AmpModel = AmpModel.ToString();
            settings.Autoconnect = Autoconnect;
            settings.PortName = PortName;
            settings.UseUsb = UseUsb;
            settings.Save();
        }
    }
}
