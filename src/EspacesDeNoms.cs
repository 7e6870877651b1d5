// Namespaces that the parts import and that hold nothing the program uses.
namespace AvForm.Extender { }
namespace AvForm.VForms.GestionFiche { }
namespace AvSaisie.Design { }
namespace piu_Clients { }
namespace VReport.Formaters { }
namespace norteRo.Metier.Journees { }
namespace norteRo.Metier.Vente { }
namespace LienSGBDM.ManagedElements { }
namespace eAuto { }
namespace VentesPiu { }
namespace CommonPiu { }
namespace AvForm.VirtualForms { }
namespace RepGestionBase.Param { }
