namespace Objectif
{
	/// <summary>
	/// L'objet permettant de définir un plugin.
	/// Il ne doit y avoir qu'un seul objet de ce type par plugin.
	/// Il doit porter le même nom que le dossier du répertoire "Appli_Plugins" contenant le plugin.
	/// </summary>
	public class PluginInfos : PlugIns.Plugin
	{
		protected override string GetName()
		{
			// Nom du plugin, doit correspondre au nom du répertoire le contenant
			return "Objectif";
		}

		protected override int GetPriority()
		{
			// Plus la priorité est basse plus le plugin a des chances d'être chargé rapidement,
			// mais plus elle est élevée plus vous avez de chances que vos ressources soient prioritaires.
			// 9999 est un bon chiffre pour commencer.
			return 9999;
		}

		protected override PlugIns.PluginEntry[] GetEntries()
		{
			// Each translated segment is joined with "|" to form the menu path. The trailing "|"
			// lets each entry append its own label, so both forms share one submenu. "&Ventes"
			// must stay identical to the separator's path.
			string menu = LoadResources.LoadPack.Translate("&Ventes") + "|" + LoadResources.LoadPack.Translate("&Saisie des objectifs") + "|";
			// The separator and both entries share this one rights array, so this single licence
			// right shows or hides all three together.
			IOLicence.CSTRights[] drt = new IOLicence.CSTRights[] { IOLicence.CSTRights.Ecran_ChiffreAffaire };
			// Vous pouvez définir autant d'entrées que vous voulez
			return new PlugIns.PluginEntry[]
			{
				// Vous pouvez utiliser "PluginMenuSeparator" pour mettre un séparateur.
				// Les "séparateurs" affichent les entrées de "menu" qui ont leur droit.
				new AvForm.PluginMenuSeparator(LoadResources.LoadPack.Translate("&Ventes") + "|", drt),
				// Les entrées de menu donnent accès à des fenêtres.
				new AvForm.VFormPluginEntry
				(
					// Topic Aide
					"",
					// Chaine du menu
					menu + LoadResources.LoadPack.Translate("Objectifs &magasin"),
					// Image du menu
					"",
					// Form à afficher
					typeof(SaisieObjectifsMagasin),
					// Droits pour afficher l'entrée de menu
					drt
				),
				// Les entrées de menu donnent accès à des fenêtres.
				new AvForm.VFormPluginEntry
				(
					// Topic Aide
					"",
					// Chaine du menu
					menu + LoadResources.LoadPack.Translate("Objectifs &vendeur"),
					// Image du menu
					"",
					// Form à afficher
					typeof(SaisieObjectifsVendeur),
					// Droits pour afficher l'entrée de menu
					drt
				),
			};
		}
	}
}
