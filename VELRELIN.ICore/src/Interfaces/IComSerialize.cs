/*
 * Contract for objects that read and write themselves as XML strings and clone themselves.
 */
namespace VELRELIN.ICore.Interfaces
{
    public interface IComSerialize
    {
        void DeSerialize(string xmlString);
        string Serialize();
        IComSerialize Clone();
    }
}
