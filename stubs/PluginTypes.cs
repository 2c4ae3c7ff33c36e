// Stand-in for the publisher SDK's small types and AdColony's video zone type.
public delegate void PMAction();
public delegate void PMNAction<T>(T arg);
public enum PMNResourceType { Texture, AudioClip }
public enum PMDeviceType { Unknown, LowEndPhone, Phone, Tablet }
public enum ADCVideoZoneType { None, Interstitial, V4VC }
