/*
 * Turns a number into one of two strings: the off text for exactly zero and the on text for any
 * other value. The mapping is held as three intervals in the inherited string interval mapper.
 * Cloning builds a new converter and copies every interval into it.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class DigitalTextConverter : StringConverter, ICloneable
    {
        public DigitalTextConverter() : base()
        {
            // Registers the zero point and the negative and positive ranges, which the OnText and
            // OffText setters later overwrite.
            StringIntervalMapper.AddInterval(0, 0, String.Empty);
            StringIntervalMapper.AddInterval(double.NegativeInfinity, 0, String.Empty);
            StringIntervalMapper.AddInterval(0, double.PositiveInfinity, String.Empty);
        }

        public string OnText
        {
            get
            {
                string text;
                // The value 1 lies in the positive range. Because the setter writes both ranges,
                // that text also stands for negative values.
                if (StringIntervalMapper.GetValue(1, out text))
                    return text;
                else
                    return String.Empty;
            }
            set
            {
                StringIntervalMapper.SetInterval(double.NegativeInfinity, 0, value);
                StringIntervalMapper.SetInterval(0, double.PositiveInfinity, value);
            }
        }
        public string OffText
        {
            get
            {
                string text;
                if (StringIntervalMapper.GetValue(0, out text))
                    return text;
                else
                    return String.Empty;
            }
            set
            {
                StringIntervalMapper.SetInterval(0, 0, value);
            }
        }
        
        object ICloneable.Clone()
        {
            DigitalTextConverter newDigitalConverter = new DigitalTextConverter();
            // Each interval is written over the matching one that the new converter's constructor
            // already registered.
            foreach (IInterval<string> interval in  StringIntervalMapper.Intervals)
                newDigitalConverter.StringIntervalMapper.SetInterval(interval.Start, interval.End, interval.Value);
            return newDigitalConverter;
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override StringIntervalMapperCF StringIntervalMapper
        {
            get { return base.StringIntervalMapper; }
            set { base.StringIntervalMapper = value; }
        }

    }
}
