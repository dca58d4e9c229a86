/*
 * Kinds of action element a mapping can hold. Each XmlEnum name equals its member name, so XML
 * serialization writes and reads the plain names.
 */
using System;
using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    [Serializable]
    public enum ActionElementTypes
    {
        [XmlEnum(Name = "TypeNotSet")]
        TypeNotSet = 0,
        [XmlEnum(Name = "Constant")]
        Constant = 1,
        [XmlEnum(Name = "Expression")]
        Expression = 2,
        [XmlEnum(Name = "MapValue")]
        MapValue = 3,
        [XmlEnum(Name = "MapEnumeration")]
        MapEnumeration = 4
    }
}
