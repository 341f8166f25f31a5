// Indexes into XML_DB.g_lis_GV_I for the settings read by name.
public enum GE_GLOBAL_VAL {
	SOUND_OZE = 13,
	CAMARA_VIEW = 62,
	CAMARA_FOGGY = 63,
	CAMARA_FIELD_VIEW = 64
}
