using System.ComponentModel;

namespace FactoryCalCLI
{
    /// <summary>
    /// Identifies objects that have chromaticity coordinates x and y as targets
    /// </summary>
    public interface IChromaticityTarget : INotifyPropertyChanged
    {
        double x { get; set; }
        double y { get; set; }
    }
}
