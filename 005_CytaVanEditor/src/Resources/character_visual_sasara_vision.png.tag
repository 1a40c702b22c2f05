<Image Id="http://images.cytavan.jp/sasara_sato_vision" />
