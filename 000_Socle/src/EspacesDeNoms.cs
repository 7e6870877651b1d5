// Namespaces that the parts import and that hold nothing the program uses (or nothing yet in the build).
namespace AvForm.Extender { }
namespace AvSaisie { }
namespace piu_Clients { }
namespace VReport.Formaters { }
namespace RepMetier { }
namespace norteRo.Metier.Mouvement { }
namespace AvForm.VirtualForms { }
namespace RepGestionBase.Param { }
