using System.Xml.Serialization;
using Cal.CalCore;
using Cal.CalIO;
using CalAppPlatform;
using Cal.CalStorage;
using LansaVex;

namespace FactoryCalCLI
{
}
