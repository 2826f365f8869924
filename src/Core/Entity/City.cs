/*
 * Bindable city; StateId holds whatever state string the Car constructors or the Car.State setter
 * put there.
 */
namespace DalroDex.Core.Entity;
public class City : BaseModel
{
    private string _name;
    private string _abbreviation;
    private string _stateId;
    public string Name { get => _name; set => SetProperty(ref _name, value); }
    public string Abbreviation { get => _abbreviation; set => SetProperty(ref _abbreviation, value); }
    public string StateId { get => _stateId; set => SetProperty(ref _stateId, value); }

    public City() { }
}
