/*
 * Models annotations placed on an image and converts them to and from JSON. Positions are stored
 * as percentages of the image size and turned into pixel points on load. Subclasses add their own
 * fields on top of the base Type and Location handling. ImageAnnotationFactory picks the subclass
 * from the numeric Type value before letting it read the rest.
 */
using Android.Graphics;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using Newtonsoft.Json.Linq;

namespace Smartphone.App.Android.Framework.ImageAnnotation
{
    public class ImageAnnotation
    {
        public PointF        Point { get; set; }
        public AnnotationType Type  { get; set; }

        /// <summary>
        /// Writes only the Type key into the given object and leaves its other keys in place, then
        /// returns that same object; Point is not written.
        /// </summary>
        public virtual JObject Serialize (JObject existing)
        {
            existing["Type"] = JToken.FromObject(Type);
            return existing;
        }

        public virtual void Deserialize (JToken o, int width, int height)
        {
            // Location holds X and Y as percentages: X = 50 and Y = 25 on an 800 by 600 image give
            // the point (400, 150). With no Location, or no X, Point stays as it was.
            var loc = o["Location"];
            double? X = loc?.Value<double>("X");
            double? Y = loc?.Value<double>("Y");
            if (X.HasValue)
            {
                Point = new PointF((float)(X / 100) * width, (float)(Y / 100) * height);
            }
        }
    }

    public class AutoNumAnnotation : ImageAnnotation
    {
        public int Number { get; set; }
        public AutoNumAnnotation()
        {
            Type = AnnotationType.AutoNum;
        }

        public override JObject Serialize(JObject existing)
        {
            base.Serialize(existing);
            existing["Number"] = Number;
            return existing;
        }

        public override void Deserialize(JToken o, int width, int height)
        {
            base.Deserialize(o, width, height);
            Number = o.Value<int>("Number");
        }
    }

    public class LineAnnotation : ImageAnnotation
    {
        public string Points { get; set; }
        public string ActualPoints { get; set; }
        public LineAnnotation()
        {
            Type = AnnotationType.Line;
        }

        public override JObject Serialize(JObject existing)
        {
            base.Serialize(existing);
            existing["Points"] = Points;
            existing["ActualPoints"] = ActualPoints;
            return existing;
        }

        public override void Deserialize(JToken o, int width, int height)
        {
            base.Deserialize(o, width, height);
            Points = o.Value<string>("Points");
            ActualPoints = o.Value<string>("ActualPoints");
        }
    }

    public class TextAnnotation : ImageAnnotation
    {
        public string Value { get; set; }
        public TextAnnotation()
        {
            Type = AnnotationType.Text;
        }

        public override JObject Serialize(JObject existing)
        {
            base.Serialize(existing);
            existing["Value"] = Value;
            return existing;
        }

        public override void Deserialize(JToken o, int width, int height)
        {
            base.Deserialize(o, width, height);
            Value = o.Value<string>("Value");
        }
    }

    public class ImageAnnotationFactory
    {
        public ImageAnnotation Deserialize (JToken o, int width, int height)
        {
            ImageAnnotation result = null;

            var type = o.Value<int>("Type");
            // Each known type gets a fresh instance whose constructor, or initializer for Image,
            // sets Type. An unknown number leaves result null, so null is returned without reading
            // the token further.
            switch (type)
            {
                case (int)AnnotationType.AutoNum:
                    result = new AutoNumAnnotation();
                    break;
                // Image has no subclass, so a plain ImageAnnotation carries only Type and Point.
                case (int)AnnotationType.Image:
                    result = new Smartphone.App.Android.Framework.ImageAnnotation.ImageAnnotation
                    {
                        Type = AnnotationType.Image
                    };
                    break;
                case (int)AnnotationType.Text:
                    result = new TextAnnotation();
                    break;
                case (int)AnnotationType.Line:
                    result = new LineAnnotation();
                    break;
            }

            if (result != null)
            {
                result.Deserialize(o, width, height);
            }

            return result;
        }
    }
}
