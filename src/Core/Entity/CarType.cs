/*
 * Car type with display name, color or image name and position; the JsonIgnore flags compare Id
 * with fixed ids, exactly and case-sensitively.
 */
using Newtonsoft.Json;

namespace DalroDex.Core.Entity;
public class CarType : BaseModel
{
     private string _name;
     private string _hexColor;
     private int _position;

     public string Name { get => _name; set => SetProperty(ref _name, value); }
     public string HexColor { get => _hexColor; set => SetProperty(ref _hexColor, value); }
     public int Position { get => _position; set => SetProperty(ref _position, value); }

     [JsonIgnore]
     public bool IsTaxiType => !string.IsNullOrEmpty(Id) && Id == "ce9482df-61db-4b0a-9288-ceb33d5e748e";
     /// <summary>
     /// True for the three ids that Car maps to plate and pedicab images.
     /// </summary>
     [JsonIgnore]
     public bool IsMonthlyCarType => !string.IsNullOrEmpty(Id) 
          && (Id == "B1046D77-B9C5-46FE-B6B8-2A1B0088FD00" || Id == "E4F089DA-5CF3-4383-BD8D-BFFFCF18ECCC" || Id == "B3BFC733-682F-47DB-8B57-572FE9491FAC");
     [JsonIgnore]
     public bool IsPedicabCarType => !string.IsNullOrEmpty(Id) && Id == "B1046D77-B9C5-46FE-B6B8-2A1B0088FD00";


     public CarType()
     {
     }
}
