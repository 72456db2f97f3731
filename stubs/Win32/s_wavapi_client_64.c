/*
 * Stand-in for s_wavapi_client_64.dll, the 64-bit build of the native audio DLL that 008's WaveAPI calls in a
 * 64-bit process (as Mono runs here): its exports are those of s_wavapi_client.dll, so it is the same stand-in.
 */
#include "s_wavapi_client.c"
