using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// An API answer with its payload in Result; Reason tells why a request was refused.
/// </summary>
public class APIResponse<T> : BaseResponse
{
    public APIReasons Reason { get; set; }
    public T Result { get; set; }
}
