/*
 * Tests of the game model: the rule set of a custom game's role list, a role's target behaviour,
 * and the price strings the shop shows.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Xunit;

/// <summary>
/// Each test loads its own rules from the XML below, so no state carries over between tests.
/// </summary>
public class ModelTests
{
	// Two town roles and one mafia role; a custom mode whose role list needs a mafia member and
	// at most one jailor.
	private const string RulesXml = @"<GameRules>
  <RuleSets>
    <RuleSet id=""custom"">
      <Name>Custom</Name>
      <Rules>
        <all name=""NeedsMafia""><faction id=""2""/></all>
        <all name=""OneJailor""><limit role=""2"" max=""1""/></all>
      </Rules>
    </RuleSet>
  </RuleSets>
  <Roles>
    <Role id=""1""><Name>Doctor</Name><Color>#00FF00</Color><Faction>1</Faction>
      <TargetBehavior>Doctor</TargetBehavior><Tags><Tag>NightAbility</Tag></Tags></Role>
    <Role id=""2""><Name>Jailor</Name><Color>#AAAAAA</Color><Faction>1</Faction></Role>
    <Role id=""3""><Name>Mafioso</Name><Color>#FF0000</Color><Faction>2</Faction></Role>
  </Roles>
  <TimingProfiles><TimingProfile id=""default""><Timing id=""night"" value=""30""/></TimingProfile></TimingProfiles>
  <Modes>
    <Mode id=""2""><Name>Custom</Name><Label>Custom</Label><Summary>Custom</Summary>
      <PermissionLevel>0</PermissionLevel><LobbyType>Custom</LobbyType><MinimumPlayers>3</MinimumPlayers>
      <TimingProfile id=""default""/><RoleListRuleSets><RuleSet>custom</RuleSet></RoleListRuleSets></Mode>
  </Modes>
</GameRules>";

	/// <summary>
	/// Builds a GameRules by loading the XML into GameRulesService and reading back its result.
	/// </summary>
	private static GameRules LoadRules()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(RulesXml);
		GameRulesService service = new GameRulesService();
		service.Load(doc);
		return service.GetGameRules();
	}

	[Fact]
	public void CustomRoleListMustPassTheModesRuleSets()
	{
		GameRules rules = LoadRules();
		// Checks role lists against the rule sets of mode 2, the only mode in the XML.
		RoleListValidator validator = new RoleListValidator(rules.GameModes[2].RoleListRuleSets, null, rules);

		// Passes: the Mafioso is in faction 2, which satisfies NeedsMafia, and there is one
		// Jailor.
		Assert.True(validator.Validate(new List<Role> { rules.Roles[1], rules.Roles[2], rules.Roles[3] }));
		// Fails NeedsMafia because no role of faction 2 is in the list.
		Assert.False(validator.Validate(new List<Role> { rules.Roles[1], rules.Roles[2] }));
		// Fails OneJailor with two Jailors against a limit of one, even though a Mafioso is
		// present.
		Assert.False(validator.Validate(new List<Role> { rules.Roles[2], rules.Roles[2], rules.Roles[3] }));
	}

	[Fact]
	public void DoctorTargetsLivingPlayersWhoHaveNotRevealed()
	{
		GameRules rules = LoadRules();
		// Only the doctor gets a role; the other players are targets that differ only in being
		// alive, dead or revealed.
		GameState state = new GameState();
		state.CurrentPhase = GameState.Phase.Night;
		state.NightNumber = 1;
		Player doctor = new Player(0);
		doctor.CurrentRole = rules.Roles[1];
		Player other = new Player(1);
		Player dead = new Player(2);
		dead.IsAlive = false;
		Player mayor = new Player(3);
		mayor.Tags.Set(PlayerTag.Revealed);

		Assert.True(doctor.CanTarget(state, other));
		Assert.False(doctor.CanTarget(state, dead));
		Assert.False(doctor.CanTarget(state, mayor));
		// Self-targeting is refused here and becomes allowed once AbilitiesRemaining is 1.
		Assert.False(doctor.CanTarget(state, doctor));
		doctor.AbilitiesRemaining = 1;
		Assert.True(doctor.CanTarget(state, doctor));
	}

	[Fact]
	public void ShopPriceStringsShowDollarsAndFloorTheDiscount()
	{
		// Pins the culture so the decimal separator is a point whatever the machine's settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		Assert.Equal("$4.99", StringUtils.GetCurrencyString(4.99f));
		// A 0.2 discount gives 4.99 × 0.8 = 3.992, shown as $3.99.
		Assert.Equal("$3.99", StringUtils.GetCurrencyString(4.99f, 0.2f));
		// 20 × 0.5 = 10 still prints with two decimals.
		Assert.Equal("$10.00", StringUtils.GetCurrencyString(20f, 0.5f));
	}
}
