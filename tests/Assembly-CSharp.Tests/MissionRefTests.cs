using System.Linq;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	public class MissionRefTests
	{
		[Fact]
		public void MissionRefreshLinksRoomsChapterLocationAndOffers()
		{
			Reference reference = ReferenceDataTests.LoadShipped();

			MissionRef boss = reference.Get<MissionRef>("m_004");
			Assert.Equal(new[] { "room_warehouse_01", "room_villa_01" }, boss.room_wave_sets.Select(r => r.Room));
			Assert.Same(reference.Get<ChapterRef>("chapter_01"), boss.chapter_ref);
			Assert.Same(reference.Get<LocationRef>("loc_office"), boss.location_ref);
			Assert.Equal("boss", boss.mission_type_ref.id);
			Assert.Equal("m_003", boss.Parents.Single().id);

			MissionRef trial = reference.Get<MissionRef>("m_006");
			Assert.Equal("oto_tesla_trial", trial.one_time_offer_refs.Single().id);
			Assert.Equal("si_w_tesla_01", trial.weapon_trial_item.id);
			Assert.Equal(new[] { "m_006", "m_007" }, trial.missions_set_ref.missions.Select(m => m.id));
			Assert.All(reference.GetAll<MissionRef>(), m =>
			{
				reference.Get<RewardRef>(m.reward_id_win);
				reference.Get<RewardRef>(m.reward_id_lose);
			});
		}
	}
}
