// Stand-in for the guild API's horse list (HorseData.Load: GET /horses/datalist on api.guild.gameservice.example): the
// kinds of horse, in type order, as KSParser JSON. (A horse's death is GuildApi.HandleHorse.)
using System.Collections.Generic;

public class HorseApi
{
	public List<HorseRecord> horses = new List<HorseRecord> {
		new HorseRecord { type = 0, name = "栗毛", englishName = "Chestnut", speed = 40, steer = 50, accel = 20, brake = 50, drift = 40, stamina = 100, stamina_offset = 0.5f, stamina_restore_ratio = 2f },
		new HorseRecord { type = 1, name = "青毛", englishName = "Black", speed = 50, steer = 40, accel = 25, brake = 40, drift = 50, stamina = 80, stamina_offset = 0.4f, stamina_restore_ratio = 1.5f },
		new HorseRecord { type = 2, name = "白毛", englishName = "White", speed = 45, steer = 60, accel = 20, brake = 60, drift = 60, stamina = 120, stamina_offset = 0.6f, stamina_restore_ratio = 2.5f }
	};

	public string Handle(Call call)
	{
		if (call.path.TrimEnd('/') != "/horses/datalist" || call.method != "GET") {
			return call.refuse(404, "not found");
		}
		return Json.Write(horses);
	}
}
