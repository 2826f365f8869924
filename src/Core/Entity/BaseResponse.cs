namespace DalroDex.Core.Entity;

/// <summary>
/// The outcome fields every API answer carries.
/// </summary>
public class BaseResponse
{
    public bool IsSuccess { get; set; }
    public string Message { get; set; }
}
