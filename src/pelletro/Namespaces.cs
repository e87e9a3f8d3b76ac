// Namespaces that Argon2AndBcrypt.cs and Pkcs12KeyGenerator.cs import. The types those files use from
// them live in pelletro (zsumj, lkydd, xtcey) and in the certificate classes, so they hold no types here.
namespace jcVmr3cUED73J4x0 { }
namespace jExxQ8LF { }
namespace jo7c5c { }
namespace jujdl { }
namespace jvn6u { }
namespace njGEyQhvoV5DqcObR7 { }
namespace NqNngh0v8 { }
namespace odfbhI3vGz2nJ3Yjc { }
namespace oJh2n1K50 { }
namespace oujtL { }
namespace QXlObPOa { }
namespace rhPHV { }
namespace sfpBG6YoF { }
namespace Ss8EI { }
namespace SUeWh { }
namespace SwFPMaP { }
namespace T7RQfR { }
namespace TQzhCx { }
namespace TUmjW { }
namespace tykoq { }
namespace vHwm8 { }
namespace XhnPrR { }
namespace Zgksj { }
namespace Rebex.Security.Certificates { }
