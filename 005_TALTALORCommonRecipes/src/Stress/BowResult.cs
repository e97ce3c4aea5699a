/*
 * Holds one result record: a sequence number, point and stage positions, and several result
 * values, all written as XML attributes of its element. The members are plain auto-properties with
 * no change notification, so a view bound to a BowResult does not refresh when a value is changed
 * in place. The zero initializers match the default that a double already has.
 */
using System;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes.Stress
{
    public class BowResult
    {
        /// <summary>
        /// Seq is stored as given; nothing here checks it for uniqueness or order.
        /// </summary>
        [XmlAttribute("Seq")]
        public int Seq
        {
            get; set;
        }

        [XmlAttribute("PointX")]
        public double PointX
        {
            get; set;
        }

        [XmlAttribute("PointY")]
        public double PointY
        {
            get; set;
        }

        [XmlAttribute("StageR")]
        public double StageR
        {
            get; set;
        }

        [XmlAttribute("StageRz")]
        public Double StageRz
        {
            get; set;
        }

        [XmlAttribute("StageX")]
        public Double StageX
        {
            get;set;
        }

        [XmlAttribute("StageY")]
        public Double StageY
        {
            get; set;
        }


        [XmlAttribute("StageCenterX")]
        public Double StageCenterX
        {
            get; set;
        }

        [XmlAttribute("StageCenterY")]
        public Double StageCenterY
        {
            get; set;
        }

        [XmlAttribute("FS")]
        public Double FS        {
            get;set;
        }= 0;

        [XmlAttribute("ZFS")]
        public Double ZFS
        {
            get; set;
        } = 0;

        [XmlAttribute("FS_COR")]
        public Double FS_COR
        {
            get;set;
        } = 0;

        [XmlAttribute("Bow")]
        public Double Bow
        {
            get; set;
        } = 0;

        [XmlAttribute("GOF")]
        public double GOF
        {
            get; set;
        } = 0;

        [XmlAttribute("Radius")]
        public Double Radius
        {
            set; get;
        }=0;
    }
}
