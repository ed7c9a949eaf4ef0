#!/usr/bin/env python3
"""Writes AlphaBlend.xnb, the effect SafeAreaManager loads as "Effects/AlphaBlend", directly in
MonoGame 3.8.3's compiled OpenGL effect format (MGFX version 10): no effect compiler runs here.

One technique, one pass, a pixel shader only (SpriteBatch binds its own vertex shader):
the sprite (the inner objects' render target, texture slot 0) is drawn over BackGround (the
border's render target, texture slot 1): fully where the border is opaque, and with opacity
Intensity elsewhere. Intensity is a float4, as SafeAreaManager sets it with a Vector4.
"""
import os, struct, zlib

PIXEL_SHADER = """#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D ps_s0;
uniform sampler2D ps_s1;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 inner = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
	gl_FragColor = inner * clamp(texture2D(ps_s1, vTexCoord0.xy).a + ps_uniforms_vec4[0], 0.0, 1.0);
}
"""

def string(text):
    data = text.encode("utf-8")
    length, prefix = len(data), b""
    while True:
        byte = length & 0x7F
        length >>= 7
        prefix += bytes([byte | (0x80 if length else 0)])
        if not length:
            return prefix + data

i32 = lambda value: struct.pack("<i", value)
BACKGROUND, INTENSITY = 0, 1

body = i32(1)                                                   # constant buffers
body += string("ps_uniforms_vec4") + struct.pack("<h", 16) + i32(1) + i32(INTENSITY) + struct.pack("<H", 0)
body += i32(1)                                                  # shaders
body += b"\0" + i32(len(PIXEL_SHADER)) + PIXEL_SHADER.encode()  # pixel shader and its GLSL
body += b"\1" + bytes([0, 1, 1, 0]) + string("ps_s1") + bytes([BACKGROUND])  # sampler: 2D, slot 1
body += b"\1\0" + b"\0"                                         # constant buffer 0; no attributes
body += i32(2)                                                  # parameters
body += bytes([3, 7]) + string("BackGround") + string("") + i32(0) + bytes([0, 0]) + i32(0) + i32(0)
body += bytes([1, 3]) + string("Intensity") + string("") + i32(0) + bytes([1, 4]) + i32(0) + i32(0)
body += struct.pack("<4f", 0, 0, 0, 0)
body += i32(1) + string("AlphaBlend") + i32(0)                  # technique
body += i32(1) + string("P0") + i32(0) + i32(-1) + i32(0) + b"\0\0\0"  # pass: no VS, PS 0, no states

mgfx = b"MGFX" + bytes([10, 0]) + i32(zlib.crc32(body) - (1 << 31)) + body + b"MGFX"
reader = "Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework, Version=3.8.3.0, Culture=neutral, PublicKeyToken=null"
content = b"\1" + string(reader) + i32(0) + b"\0" + b"\1" + i32(len(mgfx)) + mgfx
xnb = b"XNBd" + bytes([5, 0]) + i32(10 + len(content)) + content
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "AlphaBlend.xnb"), "wb") as out:
    out.write(xnb)
