using CommunityToolkit.Mvvm.ComponentModel;

namespace DalroDex.Core.Entity;

/// <summary>
/// Base of the bindable entities: change notification comes from ObservableObject, and every
/// entity carries its server id.
/// </summary>
public class BaseModel : ObservableObject
{
    private string _id;
    public string Id { get => _id; set => SetProperty(ref _id, value); }
}
