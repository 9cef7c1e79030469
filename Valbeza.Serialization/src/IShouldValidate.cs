namespace Valbeza.Serialization
{
    /// <summary>
    /// A package part serializable that asks for its XML to be validated against its schema when
    /// it is written and/or read.
    /// </summary>
    public interface IShouldValidate
    {
        bool ShouldValidateOnWrite { get; }

        bool ShouldValidateOnRead { get; }
    }
}
