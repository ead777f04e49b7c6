/*
 * Exposes a run of read-only string properties on the Resources class, and each getter looks up
 * its text through the class's ResourceManager, passing the culture held in resourceCulture. No
 * getter stores its result or writes any state, so every read repeats the lookup, and the text
 * returned follows whatever resourceCulture holds at the moment of the call. The properties can be
 * read in any order and from any number of places without affecting one another.
 */
namespace SoldeVik.IxdaVan.Tools.Properties {
 using global::System;
 
 internal partial class Resources {
  
  /// <summary>
  /// The getter reads resourceCulture on each call rather than capturing it once. Setting that
  /// culture before a read therefore changes which localized variant the lookup resolves for that
  /// read and every later one.
  /// </summary>
  public static string LocalizedText015 {
   get {
    // ResourceManager.GetString returns null when no resource matches the requested name for the
    // given culture or its fallbacks. Callers should therefore allow for a null result rather than
    // assume a string is always present.
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText025 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText035 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText045 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText055 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText065 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText075 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText085 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText095 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText105 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText115 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText125 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText135 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText145 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText155 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText165 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText175 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText185 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText195 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText205 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText215 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText225 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText235 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText245 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText255 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText265 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText275 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText285 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  /// <summary>
  /// Each read goes through GetString again. Code that needs the same text many times in a tight
  /// loop can hold the returned string in a local, at the cost of not seeing a culture change made
  /// partway through.
  /// </summary>
  public static string LocalizedText295 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText305 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText315 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText325 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText335 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText345 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText355 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText365 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText375 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText385 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText395 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText405 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText415 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText425 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText435 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText445 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText455 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText465 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText475 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  /// <summary>
  /// This getter follows the same lookup path as the ones before it. Its result depends only on the
  /// shared ResourceManager and resourceCulture, never on which other properties were read first.
  /// </summary>
  public static string LocalizedText484 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText493 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText503 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText513 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText523 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText533 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText543 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText553 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  public static string LocalizedText562 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
  
  /// <summary>
  /// Removing or reordering any of these properties changes no other property's result, since none
  /// of them keeps state. Any callers that reference a removed name will fail to compile.
  /// </summary>
  public static string LocalizedText57 {
   get {
    return ResourceManager.GetString("", resourceCulture);
   }
  }
}
}
