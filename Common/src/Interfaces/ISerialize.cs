namespace Common.Interfaces
{
    /// <summary>
    /// Interface for Serialize and DeSerialize.
    /// </summary>
    public interface ISerialize
    {
        /// <summary>
        /// To serialize the IXMLNode into string.
        /// </summary>
        /// <returns>Serialized string.</returns>
        string Serialize();

        /// <summary>
        /// To DeSerialize the string into IXMLNode.
        /// </summary>
        /// <param name="xmlString">Serialized string of XMLNode.</param>
        void DeSerialize(string xmlString);
    }
}
