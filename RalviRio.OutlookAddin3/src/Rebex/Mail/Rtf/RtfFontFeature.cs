namespace Rebex.Mail.Rtf
{
    /// <summary> RtfFontFeature is a description of concrete font and <see cref="T: RtfModel"/> </summary>
    internal abstract class RtfFontFeature
    {
        /// <summary> Refference to descriptional <see cref="T: RtfModel"/>  </summary>
        public readonly RtfModel Model;

        /// <summary> Creates instance of this class </summary>
        /// <param name="model"> Refference to different type of <see cref="T: RtfModel"/> </param>
        public RtfFontFeature(RtfModel model)
        {
            // Fixed at construction; every feature stays tied to the model that created it.
            Model = model;
        }
    }
}
