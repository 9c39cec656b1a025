namespace Rebex.Mail.Rtf
{
    /// <summary>
    /// Base for all formatting kinds; each subclass supplies its own HTML fragment.
    /// </summary>
    internal abstract class RtfFormatting
    {
        public readonly RtfModel Model;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfFormatting" /> class.
        /// </summary>
        /// <param name="model">RtfModel which will use this formating.</param>
        public RtfFormatting(RtfModel model)
        {
            Model = model;
        }

        /// <summary>
        /// Gets the html format.
        /// </summary>
        /// <returns>Html code which represent given formating.</returns>
        internal abstract string GetHtml();

        /// <summary>
        /// Clones this instance of this formatting.
        /// </summary>
        /// <returns>Cloned instance of this object.</returns>
        public virtual RtfFormatting Clone()
        {
            // MemberwiseClone is shallow, so reference fields, Model included, are shared between
            // the copy and the original.
            return (RtfFormatting)MemberwiseClone();
        }
    }
}
