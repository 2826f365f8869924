/*
 * Named insurance option; Car keeps one for liability, one for full coverage.
 */
namespace DalroDex.Core.Entity;
public class CarInsurance : BaseModel
{
     private string _name;
     public string Name { get => _name; set => SetProperty(ref _name, value); }

     public CarInsurance()
     {
     }
}
