/*
 * Declares a callback type that takes one XML element and returns a bool.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	public delegate bool ParseElement(XmlElement element);
}
